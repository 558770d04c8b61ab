/*
 * Reads a stream from its current position into a buffer sized by Length. It loops because Read
 * may return fewer bytes than asked, and stops early when Read returns 0.
 */
using System.IO;

namespace Utilities
{
    public static class StreamExtensions
    {
        public static byte[] ToByteArray(this Stream stream)
        {
            var buffer = new byte[stream.Length];
            var remaining = buffer.Length;
            var offset = 0;
            while (remaining > 0)
            {
                var read = stream.Read(buffer, offset, remaining);
                if (read == 0) break;
                offset += read;
                remaining -= read;
            }
            return buffer;
        }
    }
}
