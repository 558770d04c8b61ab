/*
 * Rotates a 2D vector a quarter turn: (x, y) becomes (-y, x), so (1, 0) gives (0, 1).
 */
using System.Numerics;

namespace Utilities
{
    public static class VectorMath
    {
        /// <summary>回転</summary>
        public static Vector2 Perpendicular(Vector2 vector) => new Vector2(-vector.Y, vector.X);
    }
}
