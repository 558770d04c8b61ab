/*
 * Extends the grid with rows and columns sized to their largest item, plus growable rows and
 * columns that take spare space evenly or by weight. Measure resets row and column sizes to -1,
 * refreshes every visible item's hint and returns the summed minimum. Arrange then spreads the
 * width surplus over growable columns and lets items reflow to their new widths. It spreads the
 * height surplus over growable rows and places items row by row. A size of -1 marks a row or
 * column without visible items; it is skipped and takes no gap. Growable indices and their weights
 * live in parallel lists that must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Annotations;
using Resources;
using Utilities;

#nullable enable

namespace Mapping
{
    /// <summary>
    /// Grid whose rows and columns take the size of their largest item and
    /// where selected rows and columns grow to fill spare space.
    /// </summary>
    public class GridLayout : App.Controls2.GridLayout
    {
        public LayoutDirection FlowDirection { get; set; } = LayoutDirection.Both;

        /// <summary>
        /// Only Specified makes DistributeSpace use the weight lists; other modes split evenly. An
        /// axis is left ungrown only when the mode is None and FlowDirection lacks that axis.
        /// </summary>
        public GridSizeMode SizeMode { get; set; } = GridSizeMode.Specified;

        public List<int> RowHeights { get; } = new List<int>();

        public List<int> ColumnWidths { get; } = new List<int>();

        public List<int> GrowableRows { get; } = new List<int>();

        public List<int> GrowableColumns { get; } = new List<int>();

        public List<int> RowWeights { get; } = new List<int>();

        public List<int> ColumnWeights { get; } = new List<int>();

        public GridLayout(int cols, int vgap = 0, int hgap = 0)
            : base(0, cols, vgap, hgap)
        {
        }

        public GridLayout(int rows, int cols, int vgap = 0, int hgap = 0)
            : base(rows, cols, vgap, hgap)
        {
        }

        public override void Arrange(Size minSize)
        {
            int rows, cols;
            // A zero result from GetGridDimensions ends arrangement without placing anything.
            if (GetGridDimensions(out rows, out cols) == 0)
            {
                return;
            }

            Size current = CurrentSize;
            Point origin = Origin;
            // Cells are clipped to the larger of the current and minimum size, so a grid smaller
            // than its minimum still gives items their minimum.
            int maxWidth = Math.Max(current.Width, minSize.Width);
            int maxHeight = Math.Max(current.Height, minSize.Height);

            // Must run before placement, because it grows ColumnWidths and RowHeights in place and
            // the loop below reads them.
            AdjustForGrowables(current, minSize);

            int index = 0;
            int count = Items.Count;
            int y = 0;
            for (int row = 0; row < rows; row++)
            {
                // A row of height -1 has no visible items. Its cells are stepped over without
                // advancing y.
                if (RowHeights[row] == -1)
                {
                    for (int col = 0; col < cols; col++)
                    {
                        if (index == count)
                        {
                            return;
                        }
                        index++;
                    }
                }
                else
                {
                    int rowHeight = RowHeights[row];
                    int height = maxHeight - y;
                    if (rowHeight < height)
                    {
                        height = rowHeight;
                    }

                    int x = 0;
                    for (int col = 0; col < cols && index != count; col++, index++)
                    {
                        int colWidth = ColumnWidths[col];
                        // A column of -1 does not advance x, but index still moves on, so that
                        // cell's item is not placed.
                        if (colWidth != -1)
                        {
                            int width = maxWidth - x;
                            if (colWidth < width)
                            {
                                width = colWidth;
                            }
                            PlaceItem(Items[index], origin.X + x, origin.Y + y, width, height);
                            // x advances by the full column width even when the cell was clipped.
                            x += colWidth + ColumnGap;
                        }
                    }

                    if (index == count)
                    {
                        return;
                    }
                    y += rowHeight + RowGap;
                }
            }
        }

        public override Size Measure()
        {
            int rows, cols;
            if (GetGridDimensions(out rows, out cols) == 0)
            {
                return default(Size);
            }

            // Row and column sizes are reset to -1 before ComputeMinSize raises them from the item
            // hints.
            CollectionExtensions.FillRange(RowHeights, -1, 0, rows);
            CollectionExtensions.FillRange(ColumnWidths, -1, 0, cols);

            foreach (LayoutItem item in Items)
            {
                if (item.IsVisible)
                {
                    item.GetPreferredSize();
                }
            }

            return ComputeMinSize(rows, cols);
        }

        /// <summary>
        /// With a single FlowDirection, all used columns (Vertical) or rows (Horizontal) are made
        /// as large as the largest one. Entries of -1 stay unset.
        /// </summary>
        protected void AdjustForFlexDirection()
        {
            if (FlowDirection != LayoutDirection.Both)
            {
                List<int> sizes = FlowDirection == LayoutDirection.Vertical ? ColumnWidths : RowHeights;
                int count = sizes.Count;
                int largest = 0;
                for (int i = 0; i < count; i++)
                {
                    if (sizes[i] > largest)
                    {
                        largest = sizes[i];
                    }
                }
                for (int i = 0; i < count; i++)
                {
                    if (sizes[i] != -1)
                    {
                        sizes[i] = largest;
                    }
                }
            }
        }

        /// <summary>
        /// The column surplus is spread first and items reflow to their new widths, which can
        /// change their heights. The grid may therefore be measured again before the row surplus is
        /// spread. Each item is passed the current height surplus as availableOther.
        /// </summary>
        protected void AdjustForGrowables(Size available, Size minSize)
        {
            Size required = minSize;

            if (FlowDirection.HasFlag(LayoutDirection.Horizontal) || SizeMode != GridSizeMode.None)
            {
                DistributeSpace(available.Width - required.Width, GrowableColumns, ColumnWidths,
                    SizeMode == GridSizeMode.Specified ? ColumnWeights : null);

                bool changed = false;
                int columnCount = GetColumnCount();
                int column = 0;
                foreach (LayoutItem item in Items)
                {
                    // The column counter wraps at GetColumnCount(), so item i reflows to the
                    // width of column i modulo that count, hidden items included.
                    changed |= item.TryChangeSize(LayoutDirection.Horizontal, ColumnWidths[column], available.Height - required.Height);
                    if (++column == columnCount)
                    {
                        column = 0;
                    }
                }

                if (changed)
                {
                    // A fresh Measure resets ColumnWidths, so the column surplus is spread again
                    // from the new minimum.
                    if (ColumnWidths.Sum() < CurrentSize.Width)
                    {
                        required = Measure();
                        DistributeSpace(available.Width - required.Width, GrowableColumns, ColumnWidths,
                            SizeMode == GridSizeMode.Specified ? ColumnWeights : null);
                    }
                }
            }

            if (FlowDirection.HasFlag(LayoutDirection.Vertical) || SizeMode != GridSizeMode.None)
            {
                DistributeSpace(available.Height - required.Height, GrowableRows, RowHeights,
                    SizeMode == GridSizeMode.Specified ? RowWeights : null);
            }
        }

        /// <summary>
        /// Items fill the grid row by row; for example, index 7 in 3 columns lands in row 2, column
        /// 1. Hidden items still take their cell index but do not raise its size.
        /// </summary>
        protected Size ComputeMinSize(int rows, int cols)
        {
            int index = 0;
            foreach (LayoutItem item in Items)
            {
                if (item.IsVisible)
                {
                    Size size = item.PaddedSizeHint;
                    int row = index / cols;
                    int col = index % cols;
                    if (size.Height > RowHeights[row])
                    {
                        RowHeights[row] = size.Height;
                    }
                    if (size.Width > ColumnWidths[col])
                    {
                        ColumnWidths[col] = size.Width;
                    }
                }
                index++;
            }

            AdjustForFlexDirection();
            // Only rows and columns in use are summed, with one gap between neighbours.
            return new Size(SumSizes(ColumnWidths, ColumnGap), SumSizes(RowHeights, RowGap));
        }

        /// <summary>
        /// Example: sizes 40, -1 and 60 with gap 5 give 40 + 5 + 60 = 105. A leading -1 adds no
        /// gap.
        /// </summary>
        protected static int SumSizes(List<int> sizes, int gap)
        {
            int total = 0;
            for (int count = sizes.Count, i = 0; i < count; i++)
            {
                if (sizes[i] != -1)
                {
                    if (total != 0)
                    {
                        total += gap;
                    }
                    total += sizes[i];
                }
            }
            return total;
        }

        /// <summary>
        /// A non-positive delta does nothing. Growable indices past the list, or pointing at unused
        /// entries, are ignored. With no weights or a total weight of 0 the surplus is split
        /// evenly; otherwise it is split by the weight at the same position. Example: delta 100,
        /// weights 1 and 3 give 100 * 1 / 4 = 25, then 75 * 3 / 3 = 75.
        /// </summary>
        protected static void DistributeSpace(int delta, List<int> growable, List<int> sizes, List<int>? proportions)
        {
            if (delta <= 0)
            {
                return;
            }

            int totalProportion = 0;
            int growableCount = 0;
            int sizeCount = sizes.Count;
            int count = growable.Count;

            for (int i = 0; i < count; i++)
            {
                if (growable[i] < sizeCount && sizes[growable[i]] != -1)
                {
                    if (proportions != null)
                    {
                        totalProportion += proportions[i];
                    }
                    growableCount++;
                }
            }

            if (growableCount == 0)
            {
                return;
            }

            for (int i = 0; i < count; i++)
            {
                if (growable[i] < sizeCount && sizes[growable[i]] != -1)
                {
                    int share = 0;
                    if (totalProportion == 0)
                    {
                        // Dividing what is left among those still waiting lets the last one absorb
                        // rounding. Example: 100 over three gives 33, 33 and 34.
                        share = delta / growableCount;
                        growableCount--;
                    }
                    else if (proportions != null)
                    {
                        int proportion = proportions[i];
                        share = delta * proportion / totalProportion;
                        totalProportion -= proportion;
                    }
                    sizes[growable[i]] += share;
                    delta -= share;
                }
            }
        }

        public bool IsRowGrowable(int index)
        {
            return GrowableRows.IndexOf(index) != -1;
        }

        public bool IsColumnGrowable(int index)
        {
            return GrowableColumns.IndexOf(index) != -1;
        }

        /// <summary>
        /// Adds the row and its weight to the parallel lists. A duplicate or out-of-range index is
        /// only reported and is still added. When Rows is 0 the range check is skipped.
        /// </summary>
        public void AddGrowableRow(int index, int proportion = 0)
        {
            ConsoleLog.PrintIf(IsRowGrowable(index), StringTable.GetString372());
            ConsoleLog.PrintIf(Rows != 0 && index >= Rows, StringTable.GetString373());
            GrowableRows.Add(index);
            RowWeights.Add(proportion);
        }

        /// <summary>
        /// Registers a growable column, following the same rules as AddGrowableRow.
        /// </summary>
        public void AddGrowableColumn(int index, int proportion = 0)
        {
            ConsoleLog.PrintIf(IsColumnGrowable(index), StringTable.GetString374());
            ConsoleLog.PrintIf(Columns != 0 && index >= Columns, StringTable.GetString375());
            GrowableColumns.Add(index);
            ColumnWeights.Add(proportion);
        }

        /// <summary>
        /// Removes the first matching index together with its weight, keeping the lists in step. An
        /// index that is not registered throws InvalidOperationException.
        /// </summary>
        protected static void RemoveEntry(int index, List<int> indices, List<int> proportions)
        {
            for (int count = indices.Count, i = 0; i < count; i++)
            {
                if (indices[i] == index)
                {
                    indices.RemoveAt(i);
                    proportions.RemoveAt(i);
                    return;
                }
            }
            throw new InvalidOperationException(StringTable.GetString376());
        }

        public void RemoveGrowableColumn(int index)
        {
            RemoveEntry(index, GrowableColumns, ColumnWeights);
        }

        public void RemoveGrowableRow(int index)
        {
            RemoveEntry(index, GrowableRows, RowWeights);
        }
    }
}
