/*
 * Layout orientation of a flow container or a reflow request. A flags enum: Both covers both axes,
 * so FlowLayout turns one axis into the other with "^ Both".
 */
using System;

namespace Annotations
{
    [Flags]
    public enum LayoutDirection
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        Both = Horizontal | Vertical,
    }
}
