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
    private PropertyFilter item;
    public abstract void Render(LayoutContainer p0);
    public abstract void UpdateFilter();

    public LabeledField(PropertyFilter f, string label)
    {
        SetDescriptor(f);

        // A null label falls back to the property's DisplayName attribute, looked up without
        // inheritance; with neither, the caption is empty.
        label ??= (f.Property.GetCustomAttribute(typeof(DisplayNameAttribute), false) as DisplayNameAttribute)?.DisplayName;

        Label = label;
    }

    public PropertyFilter GetDescriptor() => item;
    public void SetDescriptor(PropertyFilter f) => item = f;

    public string? Label { get; set; }

    public FilterRule GetFilter() => GetDescriptor();

    public void RenderLabel(LayoutContainer f)
        => f.AddControl(new Label
        {
            Text = Label,
            TextAlign = ContentAlignment.MiddleLeft
        }, 0);
}
