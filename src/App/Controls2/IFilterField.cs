/*
 * A filter field: it renders its control into a layout (Render), copies the control's value
 * into its filter (UpdateFilter), and hands the filter out (GetFilter).
 */
using Annotations;

namespace App.Controls2;

public interface IFilterField
{
    void Render(LayoutContainer panel);
    void UpdateFilter();
    FilterRule GetFilter();
}
