/*
 * A layout item of a fixed size and no control: empty room in a layout, or with a proportion a
 * stretchable gap.
 */
using System.Drawing;
using System.Windows.Forms;
using Annotations;

#nullable enable

namespace App.Controls2
{
    public class SpacerControl : LayoutItem
    {
        private readonly Size size;

        public SpacerControl(int width, int height, int proportion = 0, LabelAlignment alignment = LabelAlignment.None)
            : base(proportion, alignment)
        {
            size = new Size(width, height);
        }

        public override Padding Margin { get; set; }

        public override Size CurrentSize => Bounds.Size;

        public override Size GetPreferredSize()
        {
            SizeHint = size;
            return PaddedSizeHint;
        }

        protected override void ApplyBounds(Point location, Size size)
        {
        }
    }
}
