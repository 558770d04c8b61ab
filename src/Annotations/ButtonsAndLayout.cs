/*
 * Provides a split-style button whose right-hand strip opens a drop-down menu, a check box shown
 * as a push button, a hand-painted toggle switch, a layout engine that turns WinForms layout
 * passes into runs of a LayoutContainer, and a grid container. The layout engine is the bridge
 * between them. A host control's layout pass reaches AutoSizeLayoutEngine.Layout, which records
 * the client size into the container and binds the container to the host. It then calls
 * ApplyLayout, either at once or through a short OneShotTimer so that a burst of events collapses
 * into one run. ApplyLayout then calls the container's Measure and Arrange; GridLayout implements
 * those by giving every cell the size of the largest item and placing each item in its cell by its
 * alignment flags.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using Annotations;
using Resources;
using Utilities;

namespace Annotations {

    /// <summary>
    /// Shows ContextMenu below itself when the left mouse button goes down inside the rightmost
    /// ArrowWidth pixels, and draws a small down arrow with a dotted separator there whenever a
    /// menu is set.
    /// </summary>
    public class MenuButton : Button {
        private ContextMenuStrip _ContextMenu;
        private int _ArrowWidth;
        
        /// <summary>
        /// Hides the inherited ContextMenu with a ContextMenuStrip kept only in this class's field,
        /// so the strip is shown by ShowMenu and not by any inherited right-click handling.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public new ContextMenuStrip ContextMenu {
            get { return _ContextMenu; }
            set { _ContextMenu = value; }
        }
        
        /// <summary>
        /// Width in pixels of the hit area at the right edge and the position of the separator
        /// line; the attribute default matches the constructor's 20, so the designer does not
        /// serialise the initial value.
        /// </summary>
        [DefaultValue(20)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int ArrowWidth {
            get { return _ArrowWidth; }
            set { _ArrowWidth = value; }
        }
        
        public MenuButton() {
            ArrowWidth = 20;
        }
        
        /// <summary>
        /// Makes a click anywhere on the button, not only on the arrow strip, open the menu;
        /// returns the same button so calls can be chained with SetItems.
        /// </summary>
        public MenuButton BindClick() {
            Click += OnClick;
            return this;
        }
        
        /// <summary>
        /// Replaces ContextMenu with a new strip holding one item per tuple, in array order, each
        /// Action wrapped by WinFormsExtensions.ToEventHandler; an empty array still leaves
        /// a non-null strip, which turns on the arrow drawing and hit test.
        /// </summary>
        public MenuButton SetItems(ValueTuple<string, Action>[] options) {
            ContextMenu = new ContextMenuStrip();
            foreach (ValueTuple<string, Action> item in options) {
                string text = item.Item1;
                Action action = item.Item2;
                ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(text);
                toolStripMenuItem.Click += WinFormsExtensions.ToEventHandler(action);
                ContextMenu.Items.Add(toolStripMenuItem);
            }
            return this;
        }
        
        /// <summary>
        /// Same as the Action overload, but attaches each EventHandler to its item's Click as
        /// given.
        /// </summary>
        public MenuButton SetItems(ValueTuple<string, EventHandler>[] options) {
            ContextMenu = new ContextMenuStrip();
            foreach (ValueTuple<string, EventHandler> item in options) {
                string text = item.Item1;
                EventHandler value = item.Item2;
                ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(text);
                toolStripMenuItem.Click += value;
                ContextMenu.Items.Add(toolStripMenuItem);
            }
            return this;
        }
        
        public void ShowMenu() {
            // Opens the menu with its top-left corner at the button's bottom-left corner; does
            // nothing while no menu is set.
            ContextMenu?.Show(this, 0, base.Height);
        }
        
        protected override void OnMouseDown(MouseEventArgs e) {
            // The hit area spans the full height; with Width 100 and ArrowWidth 20 it covers x
            // from 80 to 99.
            Rectangle arrowBounds = new Rectangle(base.Width - ArrowWidth, 0, ArrowWidth, base.Height);
            // A left press inside the strip opens the menu and skips the base press handling;
            // every other press, or any press without a menu, goes to the normal button handling.
            if (ContextMenu != null && e.Button == MouseButtons.Left && arrowBounds.Contains(e.Location)) {
                ShowMenu();
            } else {
                base.OnMouseDown(e);
            }
        }
        
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            if (ContextMenu != null && ArrowWidth > 0) {
                // The arrow sits a fixed 14 pixels from the right edge whatever ArrowWidth is;
                // with Height 25, arrowY is 11 and the triangle runs (W-14,11), (W-7,11),
                // (W-11,15), a downward point 7 wide and 4 tall.
                int arrowX = base.ClientRectangle.Width - 14;
                int arrowY = base.ClientRectangle.Height / 2 - 1;
                Brush brush = (base.Enabled ? SystemBrushes.ControlText : SystemBrushes.ButtonShadow);
                Point[] points = new Point[3] {
                    new Point(arrowX, arrowY),
                    new Point(arrowX + 7, arrowY),
                    new Point(arrowX + 3, arrowY + 4)
                };
                e.Graphics.FillPolygon(brush, points);
                // The separator marks the left edge of the hit area and runs from 4 above to 8
                // below arrowY; with ArrowWidth 20 it lies 6 pixels left of the arrow.
                int separatorX = base.ClientRectangle.Width - ArrowWidth;
                int separatorTop = arrowY - 4;
                int separatorBottom = arrowY + 8;
                Pen pen = new Pen(Brushes.DarkGray) {
                    DashStyle = DashStyle.Dot
                };
                // The finally block disposes the pen even if drawing throws; the SystemBrushes
                // brush is shared and is not disposed.
                try {
                    e.Graphics.DrawLine(pen, separatorX, separatorTop, separatorX, separatorBottom);
                }
                finally {
                    if (pen != null) {
                        pen.Dispose();
                    }
                }
            }
        }
        
        private void OnClick(object sender, EventArgs e) {
            ShowMenu();
        }
    }

    /// <summary>
    /// Draws a CheckBox as a push button with centred text and a minimum size of 75 by 25, so its
    /// checked state shows as a pressed button.
    /// </summary>
    public class ButtonCheckBox : CheckBox {
        public ButtonCheckBox() {
            Appearance = Appearance.Button;
            base.TextAlign = ContentAlignment.MiddleCenter;
            base.MinimumSize = new Size(75, 25);
        }
    }

    /// <summary>
    /// Paints a check box as a pill-shaped track with a round thumb; Checked picks the brushes and
    /// the side of the thumb, while IsOn picks which of the two shapes is the larger.
    /// </summary>
    public class ToggleSwitch : CheckBox {
        private Brush _CheckedTrackBrush = Brushes.DodgerBlue;
        private Brush _UncheckedTrackBrush = Brushes.LightGray;
        private Brush _UncheckedThumbBrush = Brushes.DarkGray;
        private Brush _CheckedThumbBrush = Brushes.AliceBlue;
        /// <summary>
        /// Read only by OnPaint; its setter does not invalidate, so a change shows at the next
        /// repaint.
        /// </summary>
        private bool _IsOn;

        /// <summary>
        /// Hides Control.DefaultSize with a static size that WinFormsExtensions.ScaleSize derives
        /// from 45 by 22; GetPreferredSize always returns it, so auto-sizing gives every switch
        /// this size.
        /// </summary>
        public static readonly new Size DefaultSize = WinFormsExtensions.ScaleSize(new Size(45, 22));

        public Brush CheckedTrackBrush {
            get { return _CheckedTrackBrush; }
            set { _CheckedTrackBrush = value; }
        }

        public Brush UncheckedTrackBrush {
            get { return _UncheckedTrackBrush; }
            set { _UncheckedTrackBrush = value; }
        }

        public Brush UncheckedThumbBrush {
            get { return _UncheckedThumbBrush; }
            set { _UncheckedThumbBrush = value; }
        }

        public Brush CheckedThumbBrush {
            get { return _CheckedThumbBrush; }
            set { _CheckedThumbBrush = value; }
        }

        public bool IsOn {
            get { return _IsOn; }
            set { _IsOn = value; }
        }

        public ToggleSwitch() {
            // UserPaint with AllPaintingInWmPaint makes OnPaint draw the whole control, background
            // included, instead of the native check box; ResizeRedraw repaints the whole surface
            // on resize because the shapes scale with Width and Height.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, value: true);
            Padding = new Padding(6);
            Cursor = Cursors.Hand;
            ResizeRedraw = true;
        }

        protected override void OnPaint(PaintEventArgs e) {
            // The background is painted here because the control is fully user-painted;
            // anti-aliasing then smooths the arcs and ellipse.
            OnPaintBackground(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (GraphicsPath path = new GraphicsPath()) {
                // Half the uniform padding becomes the inset of whichever shape is smaller;
                // Padding.All is -1 when the sides differ, and integer division turns that into 0.
                // Worked for a 45 by 22 switch with padding 6: inset 3, right 43, bottom 20.
                int trackInset = Padding.All / 2;
                int thumbInset = trackInset;
                int trackSize;
                int thumbSize;
                int right = Width - 2;
                int bottom = Height - 2;
                // With IsOn the thumb takes the full 20 height at inset 0 and the track shrinks to
                // 14 at inset 3; otherwise the track is 20 high at inset 0 and the thumb is 14 at
                // inset 3, sitting inside the track.
                if (IsOn) {
                    thumbSize = bottom;
                    trackSize = thumbSize - 2 * trackInset;
                    thumbInset = 0;
                }
                else {
                    trackSize = bottom;
                    thumbSize = trackSize - 2 * thumbInset;
                    trackInset = 0;
                }
                // Two half-circle arcs, the left sweeping 90 to 270 degrees and the right -90 to
                // 90, joined by CloseFigure form the pill; in the off-shape example they start at
                // x 0 and x 23, each 20 wide, so the track spans 0 to 43.
                path.AddArc(trackInset, trackInset, trackSize, trackSize, 90f, 180f);
                path.AddArc(right - trackSize - trackInset, trackInset, trackSize, trackSize, -90f, 180f);
                path.CloseFigure();
                e.Graphics.FillPath(base.Checked ? CheckedTrackBrush : UncheckedTrackBrush, path);
                // A checked thumb hugs the right end, an unchecked one the left; in the example
                // that is x 26 (43 - 14 - 3) or x 3, both at y 3, as a 14 by 14 circle.
                Rectangle layoutRectangle = (base.Checked ? new Rectangle(right - thumbSize - thumbInset, thumbInset, thumbSize, thumbSize) : new Rectangle(thumbInset, thumbInset, thumbSize, thumbSize));
                e.Graphics.FillEllipse(base.Checked ? CheckedThumbBrush : UncheckedThumbBrush, layoutRectangle);
            }
        }
        
        public override Size GetPreferredSize(Size proposedSize) {
            return DefaultSize;
        }
    }

    /// <summary>
    /// Serves as a control's LayoutEngine so that the control's layout passes run the given
    /// LayoutContainer.
    /// </summary>
    public class AutoSizeLayoutEngine : LayoutEngine {
        private LayoutContainer _Container;
        private string _AffectedProperty;
        private bool _NeedsRefresh;
        /// <summary>
        /// Created on the first deferred pass and reused, so each restart postpones one pending run
        /// instead of adding another.
        /// </summary>
        private OneShotTimer _Timer;

        public LayoutContainer Container {
            get { return _Container; }
            set { _Container = value; }
        }

        public string AffectedProperty {
            get { return _AffectedProperty; }
            set { _AffectedProperty = value; }
        }

        public bool NeedsRefresh {
            get { return _NeedsRefresh; }
        }
        
        public AutoSizeLayoutEngine(LayoutContainer container) {
            Container = container;
        }
        
        /// <summary>
        /// Makes the next OnReLayout apply the layout twice, and makes LayoutContainer.SetBounds
        /// re-apply even with unchanged bounds until that run clears the flag.
        /// </summary>
        public void RequestRefresh() {
            _NeedsRefresh = true;
        }
        
        public override bool Layout(object container, LayoutEventArgs layoutEvent) {
            // The container must be a Control; anything else, null included, throws.
            if (!(container is Control control)) {
                throw new NullReferenceException(StringTable.GetString31());
            }
            // Falls back to the default engine when the event concerns a child, or the control is
            // hidden, has no top-level control or has an empty client area. It also falls back
            // when the client size equals the size already recorded, which stops repeated passes
            // at one size from re-running the layout.
            if (layoutEvent.AffectedComponent != container || !control.Visible || control.TopLevelControl == null || control.ClientSize == default(Size) || Container.CurrentSize == control.ClientSize) {
                return base.Layout(container, layoutEvent);
            }
            AffectedProperty = layoutEvent.AffectedProperty;
            // Records the client size raised to the container's MinimumSize; a client area of 300
            // by 80 with a minimum of 200 by 100 gives 300 by 100.
            Container.CurrentSize = LayoutContainer.MaxSize(control.ClientSize, Container.MinimumSize);
            // Binds the container, and through its setter all nested containers and controls, to
            // this control; the setter throws if a different host was bound earlier.
            Container.Host = control;
            // For one particular affected property the run is deferred: each such event restarts
            // the timer, so a quick series gives a single OnReLayout once it elapses; other events
            // lay out at once.
            if (layoutEvent.AffectedProperty == StringTable.GetString32()) {
                if (_Timer == null)
                {
                    _Timer = new OneShotTimer(20L, OnReLayout, control);
                }
                _Timer.Restart();
            }
            else {
                OnReLayout();
            }
            // Returning false tells WinForms that the parent need not lay out again.
            return false;
        }
        
        /// <summary>
        /// Applies the container's layout; a pending refresh applies it a second time, after the
        /// first, and then clears the flag.
        /// </summary>
        private void OnReLayout() {
            Container.ApplyLayout();
            if (_NeedsRefresh) {
                Container.ApplyLayout();
                _NeedsRefresh = false;
            }
        }
    }
}

namespace App.Controls2 {

    /// <summary>
    /// Places items in equal cells; a Rows or Columns of 0 means that count is derived from the
    /// item count and the other dimension, so at least one must be positive before measuring or
    /// arranging.
    /// </summary>
    public class GridLayout : LayoutContainer {
        protected int rows;
        protected int columns;
        /// <summary>
        /// Pixel spacing between rows and between columns; neither is range-checked.
        /// </summary>
        public int RowGap;
        public int ColumnGap;
        
        public int Rows {
            get { return rows; }
            set {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(StringTable.GetString259(), value, StringTable.GetString260());
                }
                rows = value;
            }
        }

        public int Columns {
            get { return columns; }
            set {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(StringTable.GetString259(), value, StringTable.GetString261());
                }
                columns = value;
            }
        }
        
        /// <summary>
        /// Column-only grid: rows start at 0, so the row count grows with the items, e.g. 7 items
        /// in 3 columns give 3 rows.
        /// </summary>
        public GridLayout(int columns, int rowGap = 0, int columnGap = 0)
            : this(0, columns, rowGap, columnGap) { }
        
        public GridLayout(int rows, int columns, int rowGap = 0, int columnGap = 0) {
            if (rows < 0 || columns < 0)
            {
                throw new ArgumentOutOfRangeException(StringTable.GetString262());
            }
            Rows = rows;
            Columns = columns;
            RowGap = rowGap;
            ColumnGap = columnGap;
        }
        
        /// <summary>
        /// AddItem and InsertItem put the item into Items before calling this, so Count already
        /// includes it; in a fixed 2 by 3 grid the seventh item throws here after it is already
        /// listed.
        /// </summary>
        protected override void AttachChild(LayoutItem item) {
            if (columns != 0 && rows != 0)
            {
                int count = Items.Count;
                if (count > columns * rows)
                {
                    throw new InvalidOperationException(string.Format(StringTable.GetString263(), count, columns, rows));
                }
            }
            LabelAlignment alignment = item.Alignment;
            // PlaceItem applies Expand only on an axis without a centre or far-edge flag, so a
            // message is logged when EnumExtensions.FlagSet reports such flags on both axes, where
            // Expand would change nothing.
            if (alignment.HasFlag(LabelAlignment.Expand))
            {
                ConsoleLog.PrintIf(EnumExtensions.FlagSet(alignment, LabelAlignment.Bottom | LabelAlignment.CenterVertical) && EnumExtensions.FlagSet(alignment, LabelAlignment.Right | LabelAlignment.CenterHorizontal), StringTable.GetString264());
            }
            base.AttachChild(item);
        }

        /// <summary>
        /// A non-positive Columns means computed; the setter rejects negatives, so in practice that
        /// means 0.
        /// </summary>
        public int GetColumnCount() {
            if (Columns <= 0)
            {
                return ComputeColumns();
            }
            return Columns;
        }

        public int GetRowCount() {
            if (Rows <= 0)
            {
                return ComputeRows();
            }
            return Rows;
        }
        
        /// <summary>
        /// Returns the item count along with both dimensions; it only logs when fixed dimensions
        /// are too small, and Arrange then leaves the surplus items unplaced.
        /// </summary>
        public int GetGridDimensions(out int rowCount, out int columnCount) {
            int count = Items.Count;
            columnCount = GetColumnCount();
            rowCount = GetRowCount();
            ConsoleLog.PrintIf(count > columnCount * rowCount, StringTable.GetString265());
            return count;
        }
        
        /// <summary>
        /// Positions one item in the cell at (x, y) of the given size. Fill takes the whole cell;
        /// otherwise the item keeps PaddedSizeHint at the left and top unless a flag moves it. For
        /// a cell 80 wide and a hint 50 wide, CenterHorizontal gives x + 15 and Right gives x + 30.
        /// </summary>
        protected static void PlaceItem(LayoutItem item, int x, int y, int width, int height) {
            Point location = new Point(x, y);
            Size size = item.PaddedSizeHint;
            LabelAlignment alignment = item.Alignment;
            if (alignment.HasFlag(LabelAlignment.Fill))
            {
                size = new Size(width, height);
            }
            else
            {
                if (alignment.HasFlag(LabelAlignment.CenterHorizontal))
                {
                    location.X = x + (width - size.Width) / 2;
                }
                else if (alignment.HasFlag(LabelAlignment.Right))
                {
                    location.X = x + (width - size.Width);
                }
                else if (alignment.HasFlag(LabelAlignment.Expand))
                {
                    size.Width = width;
                }
                if (alignment.HasFlag(LabelAlignment.CenterVertical))
                {
                    location.Y = y + (height - size.Height) / 2;
                }
                else if (alignment.HasFlag(LabelAlignment.Bottom))
                {
                    location.Y = y + (height - size.Height);
                }
                else if (alignment.HasFlag(LabelAlignment.Expand))
                {
                    size.Height = height;
                }
            }
            item.Arrange(location, size);
        }
        
        /// <summary>
        /// Ceiling division: 7 items with Rows 3 give (7 + 2) / 3 = 3 columns; when both counts are
        /// 0 this throws.
        /// </summary>
        protected int ComputeColumns() {
            if (Rows == 0)
            {
                throw new InvalidOperationException(StringTable.GetString266());
            }
            return (Items.Count + Rows - 1) / Rows;
        }
        
        protected int ComputeRows() {
            if (Columns == 0)
            {
                throw new InvalidOperationException(StringTable.GetString267());
            }
            return (Items.Count + Columns - 1) / Columns;
        }

        /// <summary>
        /// Every cell is as wide as the widest item and as tall as the tallest; 3 columns of width
        /// 80 with ColumnGap 5 measure 3 * 80 + 2 * 5 = 250. An empty grid measures Size.Empty.
        /// </summary>
        public override Size Measure() {
            int rowCount;
            int columnCount;
            if (GetGridDimensions(out rowCount, out columnCount) == 0)
            {
                return Size.Empty;
            }
            int cellWidth = 0;
            int cellHeight = 0;
            foreach (LayoutItem item in Items)
            {
                Size preferredSize = item.GetPreferredSize();
                cellWidth = Math.Max(cellWidth, preferredSize.Width);
                cellHeight = Math.Max(cellHeight, preferredSize.Height);
            }
            bool changed = false;
            // Each item is offered the common cell width through TryChangeSize; if any reports a
            // change, the cell size is worked out again from the items' PaddedSizeHint.
            foreach (LayoutItem item in Items)
            {
                changed |= item.TryChangeSize(LayoutDirection.Horizontal, cellWidth, -1);
            }
            if (changed)
            {
                cellWidth = cellHeight = 0;
                foreach (LayoutItem item in Items)
                {
                    Size sizeHint = item.PaddedSizeHint;
                    cellWidth = Math.Max(cellWidth, sizeHint.Width);
                    cellHeight = Math.Max(cellHeight, sizeHint.Height);
                }
            }
            return new Size(columnCount * cellWidth + (columnCount - 1) * ColumnGap, rowCount * cellHeight + (rowCount - 1) * RowGap);
        }

        /// <summary>
        /// Splits CurrentSize, not the size argument, into equal cells, and integer division leaves
        /// leftover pixels unused at the far edge; width 250, ColumnGap 5 and 3 columns give cells
        /// (250 - 10) / 3 = 80 wide.
        /// </summary>
        public override void Arrange(Size size) {
            int count;
            int rowCount;
            int columnCount;
            if ((count = GetGridDimensions(out rowCount, out columnCount)) == 0)
            {
                return;
            }
            Size currentSize = CurrentSize;
            Point origin = Origin;
            int cellWidth = (currentSize.Width - (columnCount - 1) * ColumnGap) / columnCount;
            int cellHeight = (currentSize.Height - (rowCount - 1) * RowGap) / rowCount;
            int x = origin.X;
            // Walks column by column, but the index is row-major: with 2 columns, item 3 lands in
            // row 1, column 1. Cells past the last item stay empty.
            for (int column = 0; column < columnCount; column++)
            {
                int y = origin.Y;
                for (int row = 0; row < rowCount; row++)
                {
                    int index = row * columnCount + column;
                    if (index < count)
                    {
                        PlaceItem(Items[index], x, y, cellWidth, cellHeight);
                    }
                    y = y + cellHeight + RowGap;
                }
                x = x + cellWidth + ColumnGap;
            }
        }
    }
}
