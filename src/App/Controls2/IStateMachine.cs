/*
 * A filter field: it renders its control into a layout, copies the control's value into its
 * filter on Reset, and hands the filter out through Advance.
 */
using Annotations;

namespace App.Controls2;

public interface IStateMachine
{
    void Apply(LayoutContainer panel);
    void Reset();
    FilterRule Advance();
}
