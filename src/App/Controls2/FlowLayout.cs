/*
 * Lays items out in one line along FlowDirection. Measure sums the fixed items and sizes
 * proportional items so the largest demand per unit of proportion is met. It also records
 * TotalProportion, which Arrange divides by, so Measure must run first. Arrange lets items reflow
 * to the cross extent. When space is short it squeezes items in order; otherwise it gives fixed
 * items their hint and splits the rest by proportion within minimum and maximum sizes. It then
 * positions each item with cross-axis alignment and right-to-left mirroring. The primary and
 * secondary helpers let one code path serve both directions.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Annotations;
using Resources;
using Utilities;

#nullable enable

namespace App.Controls2
{
    /// <summary>
    /// Places items one after another along a horizontal or vertical axis,
    /// sharing spare space among items by their proportion.
    /// </summary>
    public class FlowLayout : LayoutContainer
    {
        public LayoutDirection FlowDirection { get; set; } = LayoutDirection.Horizontal;

        /// <summary>
        /// Sum of the proportions of visible items, rebuilt by every Measure call.
        /// </summary>
        public int TotalProportion { get; protected set; }

        public bool IsHorizontal => FlowDirection == LayoutDirection.Horizontal;

        public bool IsVertical => FlowDirection == LayoutDirection.Vertical;

        public FlowLayout(LayoutDirection direction = LayoutDirection.Horizontal)
        {
            FlowDirection = direction;
        }

        /// <summary>
        /// Adds a spacer of the given length along the flow axis and zero across it.
        /// </summary>
        public LayoutItem AddPrimarySpacer(int size)
        {
            if (!IsVertical)
            {
                return AddSpacer(size, 0, 0, LabelAlignment.None);
            }
            return AddSpacer(0, size, 0, LabelAlignment.None);
        }

        public int GetPrimaryExtent(Size size)
        {
            if (!IsHorizontal)
            {
                return size.Height;
            }
            return size.Width;
        }

        public int GetSecondaryExtent(Size size)
        {
            if (!IsHorizontal)
            {
                return size.Width;
            }
            return size.Height;
        }

        public void SetPrimaryExtent(ref Size size, int value)
        {
            if (IsHorizontal)
            {
                size.Width = value;
                return;
            }
            size.Height = value;
        }

        /// <summary>
        /// Size is a struct, so the ref parameter is what makes the change visible to the caller.
        /// </summary>
        public void SetSecondaryExtent(ref Size size, int value)
        {
            if (IsHorizontal)
            {
                size.Height = value;
                return;
            }
            size.Width = value;
        }

        public void GrowPrimaryExtent(ref Size size, int value)
        {
            if (IsHorizontal)
            {
                size.Width += value;
                return;
            }
            size.Height += value;
        }

        public void GrowSecondaryExtent(ref Size size, int value)
        {
            if (IsHorizontal)
            {
                size.Height += value;
                return;
            }
            size.Width += value;
        }

        public void OffsetPrimary(ref Point point, int value)
        {
            if (IsHorizontal)
            {
                point.X += value;
                return;
            }
            point.Y += value;
        }

        public void OffsetSecondary(ref Point point, int value)
        {
            if (IsHorizontal)
            {
                point.Y += value;
                return;
            }
            point.X += value;
        }

        protected Size ToSize(int primary, int secondary)
        {
            if (IsHorizontal)
            {
                return new Size(primary, secondary);
            }
            return new Size(secondary, primary);
        }

        /// <summary>
        /// Before attaching, reports alignment flags that act on the flow axis, which Arrange never
        /// applies there. It also reports Expand without Shaped combined with a cross-axis
        /// alignment. These checks only log; the item is attached in every case.
        /// </summary>
        protected override void AttachChild(LayoutItem item)
        {
            LabelAlignment alignment = item.Alignment;
            if (IsVertical)
            {
                ConsoleLog.PrintIf(alignment.HasFlag(LabelAlignment.Bottom), StringTable.GetString268());
                // CenterVertical is reported only when CenterHorizontal is absent, so the two
                // centring flags together pass without a message.
                if (!alignment.HasFlag(LabelAlignment.CenterHorizontal))
                {
                    ConsoleLog.PrintIf(alignment.HasFlag(LabelAlignment.CenterVertical), StringTable.GetString268());
                }
                if (alignment.HasFlag(LabelAlignment.Expand) && !alignment.HasFlag(LabelAlignment.Shaped))
                {
                    ConsoleLog.PrintIf(EnumExtensions.FlagSet(alignment, LabelAlignment.Right | LabelAlignment.CenterHorizontal), StringTable.GetString269());
                }
            }
            else
            {
                ConsoleLog.PrintIf(alignment.HasFlag(LabelAlignment.Right), StringTable.GetString270());
                if (!alignment.HasFlag(LabelAlignment.CenterVertical))
                {
                    ConsoleLog.PrintIf(alignment.HasFlag(LabelAlignment.CenterHorizontal), StringTable.GetString270());
                }
                if (alignment.HasFlag(LabelAlignment.Expand) && !alignment.HasFlag(LabelAlignment.Shaped))
                {
                    ConsoleLog.PrintIf(EnumExtensions.FlagSet(alignment, LabelAlignment.Bottom | LabelAlignment.CenterVertical), StringTable.GetString271());
                }
            }
            base.AttachChild(item);
        }

        /// <summary>
        /// Gives an item its padded hint on the given axis, capped at what remains, and subtracts
        /// it. Once nothing remains, later items get 0. Example: remaining 50 with a hint of 80
        /// gives 50 and leaves 0.
        /// </summary>
        protected static int TakeShare(LayoutDirection direction, LayoutItem item, ref int remaining)
        {
            int share;
            if (remaining > 0)
            {
                Size size = item.PaddedSizeHint;
                share = direction == LayoutDirection.Horizontal ? size.Width : size.Height;
                if (share >= remaining)
                {
                    share = remaining;
                }
                remaining = remaining - share;
            }
            else
            {
                share = 0;
            }
            return share;
        }

        public override void Arrange(Size minSize)
        {
            if (Items.Count == 0)
            {
                return;
            }

            // secondary is the cross length each item may fill; delta is the surplus on the flow
            // axis over the measured minimum.
            int secondary = GetSecondaryExtent(CurrentSize);
            int primary = GetPrimaryExtent(CurrentSize);
            int delta = primary - GetPrimaryExtent(minSize);
            int totalMin = 0;

            foreach (LayoutItem item in Items)
            {
                if (item.IsVisible)
                {
                    Size before = item.PaddedSizeHint;
                    // XOR with Both swaps Horizontal for Vertical, so each item reflows to the
                    // full cross extent. Any growth this causes along the flow axis is taken out
                    // of delta before later items reflow.
                    item.TryChangeSize(FlowDirection ^ LayoutDirection.Both, secondary, delta);
                    Size after = item.PaddedSizeHint;
                    int change = GetPrimaryExtent(after - before);
                    if (change != 0)
                    {
                        delta -= change;
                    }
                    // totalMin is the flow-axis sum of hints after reflow, used below to decide
                    // whether the line is overfull.
                    totalMin += GetPrimaryExtent(item.PaddedSizeHint);
                }
            }

            int remaining = primary;
            int totalProportion = TotalProportion;
            // -1 marks an item whose length is not fixed yet. Hidden items keep -1 and are skipped
            // when placing.
            int[] sizes = Enumerable.Repeat(-1, Items.Count).ToArray();
            int index;

            // When the line is overfull, fixed items are served first in order, then proportional
            // ones. Each takes its hint until the space runs out, so later items may get 0.
            if (primary < totalMin)
            {
                index = -1;
                foreach (LayoutItem item in Items)
                {
                    index++;
                    if (item.IsVisible && item.Proportion == 0)
                    {
                        sizes[index] = TakeShare(FlowDirection, item, ref remaining);
                    }
                }
                index = -1;
                foreach (LayoutItem item in Items)
                {
                    index++;
                    if (item.IsVisible && item.Proportion != 0)
                    {
                        sizes[index] = TakeShare(FlowDirection, item, ref remaining);
                    }
                }
            }
            else
            {
                int count = Items.Count;

                // Fix items whose minimum size exceeds their share, then start over.
                bool restart = false;
                index = 0;
                while (true)
                {
                    if (restart)
                    {
                        index = 0;
                        restart = false;
                    }
                    if (index == count)
                    {
                        break;
                    }
                    LayoutItem item = Items[index];
                    if (item.IsVisible && sizes[index] == -1)
                    {
                        int minExtent = GetPrimaryExtent(item.PaddedSizeHint);
                        if (minExtent < 0)
                        {
                            minExtent = 0;
                        }
                        int proportion = item.Proportion;
                        // An item is fixed at its minimum if it has no proportion, or if its share
                        // would be smaller than that minimum; its proportion then leaves the pool.
                        // Example: remaining 300, proportions 1 and 2, and a minimum of 120 for
                        // the first. Then 300 * 1 / 3 = 100 < 120, so it gets 120 and 180 is left
                        // for the second.
                        if (proportion == 0 || remaining * proportion / totalProportion < minExtent)
                        {
                            if (proportion != 0)
                            {
                                totalProportion -= proportion;
                            }
                            sizes[index] = minExtent;
                            remaining -= minExtent;
                            // Items already passed must be checked again, because their shares
                            // change with the new remaining and totalProportion.
                            restart = true;
                        }
                    }
                    index++;
                }

                // Fix items whose share exceeds their maximum size, then start over.
                restart = false;
                index = 0;
                while (true)
                {
                    if (restart)
                    {
                        index = 0;
                        restart = false;
                    }
                    if (index == count)
                    {
                        break;
                    }
                    LayoutItem item = Items[index];
                    if (item.IsVisible && sizes[index] == -1)
                    {
                        int maxExtent = GetPrimaryExtent(item.PaddedMaximumSize);
                        int proportion = item.Proportion;
                        // Every item still at -1 has a non-zero proportion, because
                        // zero-proportion items were all fixed above, so totalProportion is
                        // positive here. A negative maximum means no limit. A capped item takes
                        // only its maximum, leaving the excess for the others.
                        if (maxExtent >= 0 && remaining * proportion / totalProportion > maxExtent)
                        {
                            totalProportion -= proportion;
                            sizes[index] = maxExtent;
                            remaining -= maxExtent;
                            restart = true;
                        }
                    }
                    index++;
                }

                // Share what is left among the remaining items.
                index = 0;
                while (index != count)
                {
                    LayoutItem item = Items[index];
                    if (item.IsVisible && sizes[index] == -1)
                    {
                        int proportion = item.Proportion;
                        // Each share is taken from what is left and its proportion removed, so
                        // rounding falls to the last item and remaining ends at 0. Example: 100
                        // split 1:1:1 gives 33, then 67 * 1 / 2 = 33, then 34.
                        sizes[index] = remaining * proportion / totalProportion;
                        remaining -= sizes[index];
                        totalProportion -= proportion;
                    }
                    index++;
                }
            }

            Point position = Origin;
            index = -1;
            foreach (LayoutItem item in Items)
            {
                index++;
                if (item.IsVisible)
                {
                    int extent = sizes[index];
                    Size hint = item.PaddedSizeHint;
                    Point location = position;
                    int secondaryExtent = GetSecondaryExtent(hint);
                    LabelAlignment alignment = item.Alignment;

                    // Items the Expand and Shaped flags mark through FlagSet, and items larger
                    // than the cross extent, take the full cross extent limited by their maximum;
                    // other items keep their hint.
                    if (EnumExtensions.FlagSet(alignment, LabelAlignment.Expand | LabelAlignment.Shaped) || secondaryExtent > secondary)
                    {
                        secondaryExtent = secondary;
                        int maxSecondary = GetSecondaryExtent(item.PaddedMaximumSize);
                        if (maxSecondary >= 0 && secondaryExtent > maxSecondary)
                        {
                            secondaryExtent = maxSecondary;
                        }
                    }

                    // Only cross-axis alignment is applied. Right or Bottom puts all the leftover
                    // cross space before the item, and centring puts half of it there.
                    if (alignment.HasFlag(IsVertical ? LabelAlignment.Right : LabelAlignment.Bottom))
                    {
                        OffsetSecondary(ref location, secondary - secondaryExtent);
                    }
                    else if (alignment.HasFlag(IsVertical ? LabelAlignment.CenterHorizontal : LabelAlignment.CenterVertical))
                    {
                        OffsetSecondary(ref location, (secondary - secondaryExtent) / 2);
                    }

                    // In a horizontal flow under a right-to-left host, x is mirrored within the
                    // container's bounds. Example: origin 0, width 300, an item at x 0 with extent
                    // 80 is placed at 220.
                    if (!IsVertical && Host != null && Host.RightToLeft == RightToLeft.Yes)
                    {
                        location.X = 2 * Origin.X + CurrentSize.Width - location.X - extent;
                    }

                    item.Arrange(location, ToSize(extent, secondaryExtent));
                    // position advances in unmirrored coordinates, so mirroring applies to each
                    // item on its own.
                    OffsetPrimary(ref position, extent);
                }
            }
        }

        /// <summary>
        /// Proportional items are sized so the one needing the most per unit of proportion still
        /// gets its hint; together they then need maxRatio * TotalProportion. Example: hints of 60
        /// with proportion 1 and 100 with proportion 2 give ratios 60 and 50, adding 60 * 3 = 180
        /// to the fixed items' sum. The cross extent is the largest hint.
        /// </summary>
        public override Size Measure()
        {
            TotalProportion = 0;
            Size minSize = default(Size);
            float maxRatio = 0f;
            foreach (LayoutItem item in Items)
            {
                if (item.IsVisible)
                {
                    Size size = item.GetPreferredSize();
                    int proportion = item.Proportion;
                    if (proportion != 0)
                    {
                        float ratio = GetPrimaryExtent(size);
                        ratio /= proportion;
                        if (ratio > maxRatio)
                        {
                            maxRatio = ratio;
                        }
                        TotalProportion += proportion;
                    }
                    else
                    {
                        GrowPrimaryExtent(ref minSize, GetPrimaryExtent(size));
                    }
                    if (GetSecondaryExtent(size) > GetSecondaryExtent(minSize))
                    {
                        SetSecondaryExtent(ref minSize, GetSecondaryExtent(size));
                    }
                }
            }
            GrowPrimaryExtent(ref minSize, (int)(maxRatio * TotalProportion));
            return minSize;
        }

        /// <summary>
        /// Reflow along the flow axis is refused. A cross-axis request goes to every item, hidden
        /// ones included, and the method reports whether any of them changed.
        /// </summary>
        public override bool ChangeItems(LayoutDirection direction, int size, int availableOther)
        {
            if (direction == FlowDirection)
            {
                return false;
            }
            bool changed = false;
            foreach (LayoutItem item in Items)
            {
                changed |= item.TryChangeSize(direction, size, availableOther);
            }
            return changed;
        }
    }
}
