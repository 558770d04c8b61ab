/*
 * Reads a stream from its current position into a buffer sized by Length. It loops because Read
 * may return fewer bytes than asked, and stops early when Read returns 0.
 */
using System.IO;

namespace Utilities
{
    public static class StreamExtensions
    {
        public static byte[] ToByteArray(this Stream f)
        {
            var g = new byte[f.Length];
            var h = g.Length;
            var i = 0;
            while (h > 0)
            {
                var j = f.Read(g, i, h);
                if (j == 0) break;
                i += j;
                h -= j;
            }
            return g;
        }
    }
}
