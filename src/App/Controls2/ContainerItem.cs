/*
 * Lets a layout container sit inside another as one item, forwarding measuring, placement and
 * reflow to the nested container. The container's Padding serves as the item's margin. A Shaped
 * item with no ratio yet takes its ratio from its first measured size.
 */
using System.Drawing;
using System.Windows.Forms;
using Annotations;

#nullable enable

namespace App.Controls2
{
    /// <summary>
    /// Layout item wrapping a nested layout container.
    /// </summary>
    public class ContainerItem : LayoutItem
    {
        public LayoutContainer Container { get; set; }

        public ContainerItem(LayoutContainer container, int proportion = 0, LabelAlignment alignment = LabelAlignment.None)
            : base(proportion, alignment)
        {
            Container = container;
        }

        public override Padding Margin
        {
            get => Container.Padding;
            set => Container.Padding = value;
        }

        public override Size CurrentSize => Container.CurrentSize;

        public override Size GetPreferredSize()
        {
            // Measuring also refreshes SizeHint, which PaddedSizeHint then pads with the
            // container's padding.
            SizeHint = Container.GetPreferredSize();
            // Only the first measurement sets the ratio. SetAspectRatio never yields 0, so later
            // measurements keep it.
            if (Alignment.HasFlag(LabelAlignment.Shaped) && AspectRatio == 0f)
            {
                SetAspectFromSize(SizeHint);
            }
            return PaddedSizeHint;
        }

        protected override void ApplyBounds(Point location, Size size)
        {
            Container.SetBounds(location, size);
        }

        protected override bool ChangeSize(LayoutDirection direction, int size, int availableOther)
        {
            // After the nested items reflow, the container is measured again so the hint reflects
            // their new sizes.
            bool changed = Container.ChangeItems(direction, size, availableOther);
            if (changed)
            {
                SizeHint = Container.Measure();
            }
            return changed;
        }
    }
}
