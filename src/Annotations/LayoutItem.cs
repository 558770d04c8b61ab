/*
 * Holds what every positioned element shares: a measured hint, alignment flags, a proportion and
 * an aspect ratio, and turns the cell a container hands out into final bounds. A container first
 * calls GetPreferredSize, which fills SizeHint. It may then call TryChangeSize so the item can
 * reflow against a fixed extent on one axis. Last it calls Arrange, which fits the aspect ratio,
 * strips the margin and passes the inner rectangle to the subclass through ApplyBounds. AddMargin
 * treats a component of -1 as unset.
 */
using System.Drawing;
using System.Windows.Forms;

#nullable enable

namespace Annotations
{
    /// <summary>
    /// An element placed by a layout container: a control or a nested container.
    /// </summary>
    public abstract class LayoutItem
    {
        public abstract Padding Margin { get; set; }

        public abstract Size GetPreferredSize();

        public abstract Size CurrentSize { get; }

        /// <summary>
        /// Arrange calls this with the rectangle already reduced by the margin and clamped to
        /// non-negative sizes.
        /// </summary>
        protected abstract void ApplyBounds(Point location, Size size);

        /// <summary>
        /// Arrange sets this to the top-left of the whole cell, margin included, after any
        /// aspect-ratio shift; Bounds holds the inner rectangle.
        /// </summary>
        public Point Location { get; set; }

        public Size SizeHint { get; set; }

        public LabelAlignment Alignment { get; set; }

        public Rectangle Bounds { get; set; }

        public int Proportion { get; set; }

        /// <summary>
        /// Width divided by height. A value of 0 means not yet set, and ContainerItem then derives
        /// it from its first measured hint.
        /// </summary>
        public float AspectRatio { get; set; }

        public bool IsVisible { get; set; } = true;

        public object? Tag { get; set; }

        /// <summary>
        /// Base items report the unset sentinel, so layouts apply no maximum to them.
        /// </summary>
        public virtual Size MaximumSize => SentinelValues.UnsetSize;

        public LayoutItem(int proportion = 0, LabelAlignment alignment = LabelAlignment.None)
        {
            Proportion = proportion;
            Alignment = alignment;
        }

        public Size OuterSize
        {
            get
            {
                Size size = CurrentSize;
                size.Width = size.Width + Margin.Horizontal;
                size.Height = size.Height + Margin.Vertical;
                return size;
            }
        }

        public Size PaddedSizeHint => AddMargin(SizeHint);

        public Size PaddedMaximumSize => AddMargin(MaximumSize);

        /// <summary>
        /// Adds the margin only to components that are not -1, so an unset width or height stays
        /// unset instead of becoming a small positive size. Example: (-1, 20) with 8 of horizontal
        /// and 4 of vertical margin gives (-1, 24).
        /// </summary>
        public Size AddMargin(Size size)
        {
            if (size.Width != SentinelValues.Unset)
            {
                size.Width = size.Width + Margin.Horizontal;
            }
            if (size.Height != SentinelValues.Unset)
            {
                size.Height = size.Height + Margin.Vertical;
            }
            return size;
        }

        public void SetAspectRatio(int width, int height)
        {
            // A zero width or height would give a ratio of 0 or infinity, so the ratio falls back
            // to 1. Example: 160 by 90 gives about 1.78.
            AspectRatio = width != 0 && height != 0 ? (float)width / (float)height : 1f;
        }

        public void SetAspectFromSize(Size size)
        {
            SetAspectRatio(size.Width, size.Height);
        }

        public void Arrange(Point location, Size size)
        {
            // For Shaped items the cell is shrunk on one axis to keep the aspect ratio. The
            // leftover on that axis is placed before the item according to its alignment flags.
            if (Alignment.HasFlag(LabelAlignment.Shaped))
            {
                // Example: a 200x50 cell with ratio 2 gives widthForHeight 100, less than 200. The
                // width becomes 100, and a horizontally centred item moves right by 50.
                int widthForHeight = (int)(size.Height * AspectRatio);
                // The ratio would need more width than the cell has, so the width is kept and the
                // height shrinks instead.
                if (widthForHeight > size.Width)
                {
                    int heightForWidth = (int)(size.Width / AspectRatio);
                    if (Alignment.HasFlag(LabelAlignment.CenterVertical))
                    {
                        location.Y += (size.Height - heightForWidth) / 2;
                    }
                    else if (Alignment.HasFlag(LabelAlignment.Bottom))
                    {
                        location.Y += size.Height - heightForWidth;
                    }
                    size.Height = heightForWidth;
                }
                else if (widthForHeight < size.Width)
                {
                    if (Alignment.HasFlag(LabelAlignment.CenterHorizontal))
                    {
                        location.X += (size.Width - widthForHeight) / 2;
                    }
                    else if (Alignment.HasFlag(LabelAlignment.Right))
                    {
                        location.X += size.Width - widthForHeight;
                    }
                    size.Width = widthForHeight;
                }
            }

            // Location is recorded before the margin is applied, so it marks the outer corner of
            // the cell.
            Location = location;

            Padding margin = Margin;
            location.X += margin.Left;
            location.Y += margin.Top;
            size.Width -= margin.Horizontal;
            size.Height -= margin.Vertical;
            // A margin larger than the cell would give a negative size, so it is clamped to zero.
            if (size.Width < 0)
            {
                size.Width = 0;
            }
            if (size.Height < 0)
            {
                size.Height = 0;
            }

            Bounds = new Rectangle(location, size);
            ApplyBounds(location, size);
        }

        /// <summary>
        /// Containers hand out outer extents, so the margin on the requested axis is removed before
        /// the subclass reflows; non-positive sizes pass through unchanged. availableOther is the
        /// spare room on the other axis.
        /// </summary>
        public bool TryChangeSize(LayoutDirection direction, int size, int availableOther)
        {
            if (size > 0)
            {
                if (direction == LayoutDirection.Horizontal)
                {
                    size -= Margin.Horizontal;
                }
                else if (direction == LayoutDirection.Vertical)
                {
                    size -= Margin.Vertical;
                }
            }
            return ChangeSize(direction, size, availableOther);
        }

        /// <summary>
        /// Base items cannot reflow; returning false tells callers the hint is unchanged.
        /// </summary>
        protected virtual bool ChangeSize(LayoutDirection direction, int size, int availableOther)
        {
            return false;
        }
    }
}
