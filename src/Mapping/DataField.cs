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

    public new string GetContextTarget() => labelText;

    public BoundObject Binding { get; set; }

    public Control Control { get; set; }

    public LayoutContainer Container { get; protected set; }

    public DataField(string f, string g)
    {
        fieldName = f;
        labelText = g;
    }

    public object GetValue() => Binding?.GetPropertyValue(GetFieldName());

    public void SetValue(object f) => Binding?.SetPropertyValue(GetFieldName(), f);

    internal override void SetContext(WidgetPanel f)
    {
        base.SetContext(f);
        Binding = f.GetBinding();
    }

    /// <summary>
    /// Needs a live owning panel with a layout, otherwise it throws NullReferenceException with a
    /// string-table message.
    /// </summary>
    protected LayoutContainer BuildRow(string text = null, LabelAlignment f = LabelAlignment.Default)
    {
        WidgetPanel g = base.GetContextTarget();
        if (g == null)
            throw new NullReferenceException(string.Format(StringTable.GetString361(), GetType()));

        LayoutContainer h = g.GetContextTarget();
        if (h == null)
            throw new NullReferenceException(StringTable.GetString362());

        // A grid adds the Right flag to the alignment; a vertical flow layout
        // gets a new horizontal row with 5 pixels of bottom padding, and the caption and control
        // go into that row instead.
        LayoutContainer i = h;
        if (h is GridLayout)
        {
            f |= LabelAlignment.Right;
        }
        else if (h is FlowLayout j && j.IsVertical)
        {
            LayoutContainer m = new FlowLayout(LayoutDirection.Horizontal);
            m.Padding = new Padding { Bottom = 5 };
            i = m;
            j.AddContainer(i, 0);
        }

        // GetContextTarget here is DataField's caption text, even in subclasses that hide it with
        // their own GetContextTarget, because the call is bound at compile time.
        text ??= GetContextTarget();

        if (!string.IsNullOrEmpty(text))
        {
            var l = new Label { Text = text, Margin = Padding.Empty, Size = g.GetSize() };
            if (i is GridLayout)
                l.TextAlign = ContentAlignment.MiddleRight;
            i.AddControl(l, 0, f);
        }
        else
        {
            // With no caption, an expanding spacer takes the caption's place.
            i.AddItem(new SpacerControl(0, 0, 0, LabelAlignment.Expand));
        }
        return i;
    }

    protected virtual void OnLayout()
    {
    }

    protected void Build()
    {
        OnLayout();
        LayoutContainer f = BuildRow(null, LabelAlignment.Default);
        LayoutContainer g = f;
        // In a grid the control sits in its own horizontal flow cell next to the caption, and
        // Container points at that cell.
        if (f is GridLayout)
        {
            g = new FlowLayout(LayoutDirection.Horizontal);
            f.AddContainer(g);
        }
        if (Control != null)
            g.AddControl(Control);
        Container = g;
    }

    protected void AssignControl(Control f)
    {
        Control = f;
        Build();
    }

    public void AttachControl(Control f)
    {
        Control = f;
        OnLayout();
        // Container is not set on this path, so it stays null for attached controls; with no panel
        // or layout, the control is not added and no error is raised.
        LayoutContainer g = base.GetContextTarget()?.GetContextTarget();
        if (g is GridLayout)
            g.AddItem(new SpacerControl(0, 0, 0, LabelAlignment.Expand));
        g?.AddControl(f);
    }

    public void SetControlText(string f)
    {
        Control g = Control;
        if (g == null)
            return;
        WinFormsExtensions.SetTooltip(g, f);
    }
}
