/*
 * Base for bound data-entry fields. A subclass creates its control in SetContext once the owning
 * panel supplies a binding. AssignControl then builds a caption row in the panel's layout and
 * places the control there, while AttachControl places it without a caption. GetValue and SetValue
 * reach the bound object's property by reflection and return null or do nothing while Binding is
 * null. The owning panel is held through WidgetBase's weak context reference.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Annotations;
using App.Controls2;
using Resources;

namespace Mapping;

public abstract class DataField : WidgetBase
{
    private readonly string fieldName;
    private readonly string labelText;

    public string GetFieldName() => fieldName;

    public string GetLabelText() => labelText;

    public BoundObject Binding { get; set; }

    public Control Control { get; set; }

    public LayoutContainer Container { get; protected set; }

    public DataField(string fieldName, string labelText)
    {
        this.fieldName = fieldName;
        this.labelText = labelText;
    }

    public object GetValue() => Binding?.GetPropertyValue(GetFieldName());

    public void SetValue(object value) => Binding?.SetPropertyValue(GetFieldName(), value);

    internal override void SetContext(WidgetPanel panel)
    {
        base.SetContext(panel);
        Binding = panel.GetBinding();
    }

    /// <summary>
    /// Needs a live owning panel with a layout, otherwise it throws NullReferenceException with a
    /// string-table message.
    /// </summary>
    protected LayoutContainer BuildRow(string text = null, LabelAlignment alignment = LabelAlignment.Default)
    {
        WidgetPanel panel = base.GetContextTarget();
        if (panel == null)
            throw new NullReferenceException(string.Format(StringTable.GetString361(), GetType()));

        LayoutContainer layout = panel.GetLayout();
        if (layout == null)
            throw new NullReferenceException(StringTable.GetString362());

        // A grid adds the Right flag to the alignment; a vertical flow layout
        // gets a new horizontal row with 5 pixels of bottom padding, and the caption and control
        // go into that row instead.
        LayoutContainer row = layout;
        if (layout is GridLayout)
        {
            alignment |= LabelAlignment.Right;
        }
        else if (layout is FlowLayout flow && flow.IsVertical)
        {
            LayoutContainer line = new FlowLayout(LayoutDirection.Horizontal);
            line.Padding = new Padding { Bottom = 5 };
            row = line;
            flow.AddContainer(row, 0);
        }

        // With no text given, the caption is this field's label text.
        text ??= GetLabelText();

        if (!string.IsNullOrEmpty(text))
        {
            var label = new Label { Text = text, Margin = Padding.Empty, Size = panel.GetLabelSize() };
            if (row is GridLayout)
                label.TextAlign = ContentAlignment.MiddleRight;
            row.AddControl(label, 0, alignment);
        }
        else
        {
            // With no caption, an expanding spacer takes the caption's place.
            row.AddItem(new SpacerControl(0, 0, 0, LabelAlignment.Expand));
        }
        return row;
    }

    protected virtual void OnLayout()
    {
    }

    protected void Build()
    {
        OnLayout();
        LayoutContainer row = BuildRow(null, LabelAlignment.Default);
        LayoutContainer cell = row;
        // In a grid the control sits in its own horizontal flow cell next to the caption, and
        // Container points at that cell.
        if (row is GridLayout)
        {
            cell = new FlowLayout(LayoutDirection.Horizontal);
            row.AddContainer(cell);
        }
        if (Control != null)
            cell.AddControl(Control);
        Container = cell;
    }

    protected void AssignControl(Control control)
    {
        Control = control;
        Build();
    }

    public void AttachControl(Control control)
    {
        Control = control;
        OnLayout();
        // Container is not set on this path, so it stays null for attached controls; with no panel
        // or layout, the control is not added and no error is raised.
        LayoutContainer layout = base.GetContextTarget()?.GetLayout();
        if (layout is GridLayout)
            layout.AddItem(new SpacerControl(0, 0, 0, LabelAlignment.Expand));
        layout?.AddControl(control);
    }

    public void SetTooltip(string text)
    {
        Control control = Control;
        if (control == null)
            return;
        WinFormsExtensions.SetTooltip(control, text);
    }
}
