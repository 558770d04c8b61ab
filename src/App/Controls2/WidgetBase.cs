/*
 * Widget base that holds its owning panel through a weak reference, so GetContextTarget returns
 * null before SetContext runs or once the panel has been collected.
 */
using System;
using Mapping;

namespace App.Controls2;

public abstract class WidgetBase
{
    public WeakReference<WidgetPanel> Context { get; set; }

    public WidgetPanel GetContextTarget()
    {
        WidgetPanel target = null;

        Context?.TryGetTarget(out target);
        return target;
    }

    internal virtual void SetContext(WidgetPanel panel) => Context = new WeakReference<WidgetPanel>(panel);
}
