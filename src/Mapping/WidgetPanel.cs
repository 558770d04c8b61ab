/*
 * Container of widgets that share one bound object and one layout. Adding a widget hands it this
 * panel as context, and data fields then create their controls and place them in the panel's
 * layout at once. Panels can nest and take the binding and layout from their parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Annotations;
using App.Controls2;
using Resources;

namespace Mapping;

public class WidgetPanel : WidgetBase, IEnumerable
{
    #region properties
    private BoundObject _binding;
    private LayoutContainer _layout;

    public BoundObject GetBinding() => _binding;
    private void SetBinding(BoundObject value) => _binding = value;

    public LayoutContainer GetLayout() => _layout;
    protected void SetLayout(LayoutContainer value) => _layout = value;

    private readonly Size _labelSize;
    public Size GetLabelSize() => _labelSize;


    public List<WidgetBase> Widgets => _widgets;
    private readonly List<WidgetBase> _widgets = new List<WidgetBase>();

    #endregion

    public WidgetPanel(BoundObject binding = null, LayoutContainer layout = null, bool h = false, Size labelSize = default)
    {
        SetBinding(binding);
        SetLayout(layout);
        _labelSize = labelSize;
    }


    /// <summary>
    /// A nested panel keeps its own binding and layout when given them and otherwise takes the
    /// parent's; with no binding either way it throws InvalidOperationException.
    /// </summary>
    internal override void SetContext(WidgetPanel parent)
    {
        base.SetContext(parent);
        if (GetBinding() == null)
            SetBinding(parent.GetBinding());

        if (GetLayout() == null)
            SetLayout(parent.GetLayout());

        if (GetBinding() == null)
            throw new InvalidOperationException(StringTable.GetString363());
    }


    public void Add(WidgetBase widget)
    {
        // The widget is listed and then given its context, so controls appear in the layout in Add
        // order; binding and layout must be in place before the first Add.
        Widgets.Add(widget);
        widget.SetContext(this);
    }
    public void AddRange(params WidgetBase[] widgets)
    {
        foreach (WidgetBase widget in widgets)
        {
            Add(widget);
        }
    }

    /// <summary>
    /// Implementing IEnumerable alongside Add lets panels be filled with collection-initializer
    /// syntax.
    /// </summary>
    public IEnumerator GetEnumerator() => Widgets.GetEnumerator();
    public Control GetHostControl() => GetLayout()?.Host;
}
