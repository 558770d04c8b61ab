/*
 * Adapts one Windows Forms control to the layout. The control's Dock value seeds alignment and
 * proportion, its Margin and MaximumSize feed the layout directly, and placement ends in
 * Control.SetBounds. Combo boxes are measured from their text and other controls from
 * PreferredSize. Reflow is forwarded to a control whose LayoutEngine is an AutoSizeLayoutEngine.
 * Shaped, Expand items rescale their hint to the requested extent while keeping the aspect ratio.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using Annotations;

#nullable enable

namespace App.Controls2
{
    /// <summary>
    /// Layout item wrapping a single Windows Forms control.
    /// </summary>
    public class ControlItem : LayoutItem
    {
        public Control Control { get; set; }

        public ControlItem(Control control, int proportion = 0, LabelAlignment alignment = LabelAlignment.None)
            : base(0, LabelAlignment.None)
        {
            Control = control;

            // Dock is read only here and mapped onto layout settings. Right and Bottom add the
            // matching alignment flag, and Left and Top add nothing. Fill overrides the passed
            // proportion with 1, making the item growable.
            DockStyle dock = control.Dock;
            if (dock != DockStyle.None)
            {
                if (dock == DockStyle.Left)
                {
                    alignment |= LabelAlignment.None;
                }
                else if (dock == DockStyle.Top)
                {
                    alignment |= LabelAlignment.None;
                }
                else if (dock == DockStyle.Right)
                {
                    alignment |= LabelAlignment.Right;
                }
                else if (dock == DockStyle.Bottom)
                {
                    alignment |= LabelAlignment.Bottom;
                }
                else if (dock == DockStyle.Fill)
                {
                    proportion = 1;
                }
            }

            Proportion = proportion;
            Alignment = alignment;

            // Pins buttons at their current size as a minimum, so Windows Forms keeps SetBounds
            // from shrinking them below it.
            if (control is Button || control is ButtonCheckBox)
            {
                control.MinimumSize = control.Size;
            }
        }

        public override Padding Margin
        {
            get => this.Control.Margin;
            set => this.Control.Margin = value;
        }

        public override Size CurrentSize => this.Control.Size;

        public override Size MaximumSize
        {
            get
            {
                Size maximum = this.Control.MaximumSize;
                // Windows Forms uses 0 for no maximum on an axis; it is translated to the layout's
                // unset sentinel so containers apply no limit there.
                if (maximum == Size.Empty)
                {
                    return SentinelValues.UnsetSize;
                }
                return new Size(maximum.Width == 0 ? -1 : maximum.Width, maximum.Height == 0 ? -1 : maximum.Height);
            }
        }

        public override Size GetPreferredSize()
        {
            // A combo box is sized from its current text plus 20 pixels scaled by ScaleInt, rather
            // than from PreferredSize. With empty text the hint is only that scaled width and 0
            // high.
            if (this.Control is ComboBox comboBox)
            {
                Size size = string.IsNullOrEmpty(comboBox.Text)
                    ? default(Size)
                    : TextRenderer.MeasureText(comboBox.Text, comboBox.Font);
                size.Width += WinFormsExtensions.ScaleInt(20);
                SizeHint = size;
            }
            else
            {
                SizeHint = this.Control.PreferredSize;
            }
            return PaddedSizeHint;
        }

        protected override void ApplyBounds(Point location, Size size)
        {
            this.Control.SetBounds(location.X, location.Y, size.Width, size.Height);
        }

        protected override bool ChangeSize(LayoutDirection direction, int size, int availableOther)
        {
            // Only a control whose own children are laid out by AutoSizeLayoutEngine can reflow.
            // After a change the new hint is read back from PreferredSize.
            LayoutEngine engine = this.Control.LayoutEngine;
            bool changed = false;
            if (engine is AutoSizeLayoutEngine autoSizeEngine)
            {
                changed = autoSizeEngine.Container.ChangeItems(direction, size, availableOther);
            }
            if (changed)
            {
                SizeHint = this.Control.PreferredSize;
            }

            // A Shaped, Expand item takes the requested extent on one axis and derives the other
            // from the aspect ratio. When availableOther is non-negative, growth on the other axis
            // is limited to it; a negative value applies no limit.
            if (Alignment.HasFlag(LabelAlignment.Shaped) && Alignment.HasFlag(LabelAlignment.Expand)
                && direction != LayoutDirection.None && AspectRatio != 0f)
            {
                if (direction == LayoutDirection.Horizontal)
                {
                    if (availableOther >= 0)
                    {
                        // Example: ratio 2, hint height 30, requested width 200, availableOther
                        // 40. The height would be 100, growing by 70, which is more than 40. So
                        // the width becomes (40 + 30) * 2 = 140 and the hint is 140x70.
                        if ((int)(size / AspectRatio) - SizeHint.Height > availableOther)
                        {
                            size = (int)((availableOther + SizeHint.Height) * AspectRatio);
                        }
                    }
                    SizeHint = new Size(size, (int)(size / AspectRatio));
                }
                else if (direction == LayoutDirection.Vertical)
                {
                    if (availableOther >= 0)
                    {
                        if ((int)(size * AspectRatio) - SizeHint.Width > availableOther)
                        {
                            size = (int)((availableOther + SizeHint.Width) / AspectRatio);
                        }
                    }
                    SizeHint = new Size((int)(size * AspectRatio), size);
                }
                // Any shaped resize counts as a change, even if the new hint equals the old one.
                changed = true;
            }
            return changed;
        }
    }
}
