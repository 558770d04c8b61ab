/*
 * A flow of controls that marks a band of a page (a header, a footer), with its band colour.
 */
using System.Drawing;
using Annotations;
using App.Controls2;

namespace Mapping
{
    public class SectionPanel : FlowLayout
    {
        public SectionPanel(LayoutDirection direction, Color background)
            : base(direction)
        {
            Background = background;
        }

        public Color Background { get; }
    }
}
