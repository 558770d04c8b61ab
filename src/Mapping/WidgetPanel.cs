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
    private BoundObject _properties;
    private LayoutContainer _layout;

    public BoundObject GetBinding() => _properties;
    private void SetBinding(BoundObject f) => _properties = f;

    public new LayoutContainer GetContextTarget() => _layout;
    protected void SetLayout(LayoutContainer f) => _layout = f;

    private readonly Size _btnSize;
    public Size GetSize() => _btnSize;


    public List<WidgetBase> Widgets => _items;
    private readonly List<WidgetBase> _items = new List<WidgetBase>();

    #endregion

    public WidgetPanel(BoundObject f = null, LayoutContainer g = null, bool h = false, Size i = default)
    {
        SetBinding(f);
        SetLayout(g);
        _btnSize = i;
    }


    /// <summary>
    /// A nested panel keeps its own binding and layout when given them and otherwise takes the
    /// parent's; with no binding either way it throws InvalidOperationException.
    /// </summary>
    internal override void SetContext(WidgetPanel f)
    {
        base.SetContext(f);
        if (GetBinding() == null)
            SetBinding(f.GetBinding());

        if (GetContextTarget() == null)
            SetLayout(f.GetContextTarget());

        if (GetBinding() == null)
            throw new InvalidOperationException(StringTable.GetString363());
    }


    public void Add(WidgetBase f)
    {
        // The widget is listed and then given its context, so controls appear in the layout in Add
        // order; binding and layout must be in place before the first Add.
        Widgets.Add(f);
        f.SetContext(this);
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
    public Control GetHostControl() => GetContextTarget()?.Host;
}
