/*
 * Gives the centre and bottom-centre points of a rectangle. Integer halving rounds down, so width
 * 5 gives an offset of 2.
 */
using System.Drawing;

namespace Utilities
{
    public static class RectangleExtensions
    {
        public static Point CenterPoint(this Rectangle rect) => new Point(
            rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

        public static Point BottomCenter(this Rectangle rect)
            => new Point(rect.X + rect.Width / 2, rect.Y + rect.Height);
    }
}
