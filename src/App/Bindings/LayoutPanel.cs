/*
 * Nested panel that lays out its children in a new horizontal flow row added to the parent panel's
 * layout. The cast to WidgetBase reaches the context panel, and GetLayout gives the layouts. The
 * row is made when the panel is added to its parent.
 */
using System;
using System.Drawing;
using Annotations;
using App.Controls2;
using Mapping;
using Resources;

namespace App.Bindings;

public class LayoutPanel : WidgetPanel
{
    public LayoutPanel(BoundObject binding = null, LayoutContainer layout = null, bool h = false, Size labelSize = default) : base(binding, layout, h, labelSize)
    {
    }

    internal override void SetContext(WidgetPanel parent)
    {
        base.SetContext(parent);
        WidgetPanel context = GetContextTarget();
        if (context == null)
            throw new NullReferenceException(string.Format(StringTable.GetString361(), GetType()));
        SetLayout(new FlowLayout(LayoutDirection.Horizontal));
        context.GetLayout()?.AddContainer(GetLayout(), 0);
    }
}
