/*
 * Base for filter fields that pair a caption with one control and a PropertyFilter; subclasses
 * render the control and, in UpdateFilter, copy its value into the filter that GetFilter hands out.
 */
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Annotations;
using App.Controls2;

namespace Mapping;

public abstract class LabeledField : IFilterField
{
    private PropertyFilter filter;
    public abstract void Render(LayoutContainer layout);
    public abstract void UpdateFilter();

    public LabeledField(PropertyFilter filter, string label)
    {
        SetFilter(filter);

        // A null label falls back to the property's DisplayName attribute, looked up without
        // inheritance; with neither, the caption is empty.
        label ??= (filter.Property.GetCustomAttribute(typeof(DisplayNameAttribute), false) as DisplayNameAttribute)?.DisplayName;

        Label = label;
    }

    public PropertyFilter GetFilter() => filter;
    public void SetFilter(PropertyFilter value) => filter = value;

    public string? Label { get; set; }

    FilterRule IFilterField.GetFilter() => GetFilter();

    public void RenderLabel(LayoutContainer layout)
        => layout.AddControl(new Label
        {
            Text = Label,
            TextAlign = ContentAlignment.MiddleLeft
        }, 0);
}
