/*
 * How a layout item sits in its cell: grow on the cross axis (Expand), keep its aspect ratio
 * (Shaped), fill a grid cell (Fill), or align right, bottom or centred. Left, top and the default
 * are no flag at all.
 */
using System;

namespace Annotations
{
    [Flags]
    public enum LabelAlignment : int
    {
        None = 0,
        Default = None,
        Left = None,
        Expand = 1,
        Stretch = Expand,
        Shaped = 2,
        Fill = 4,
        Right = 8,
        Bottom = 16,
        CenterHorizontal = 32,
        CenterVertical = 64,
        Center = CenterHorizontal | CenterVertical,
    }
}
