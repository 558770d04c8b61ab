/*
 * Shared -1 values, sizes and points that mark a dimension or position as unset.
 */
using System.Drawing;

namespace Annotations
{
	public static class SentinelValues
	{
		public const int Unset = -1;

		public static readonly Size UnsetSize = new Size(-1, -1);

		public static readonly Point UnsetPoint = new Point(-1, -1);
	}
}
