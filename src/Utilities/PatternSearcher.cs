/*
 * Finds where the nth occurrence of a byte pattern starts in a buffer, and can treat WildcardByte
 * in the pattern as matching any byte. SetPattern records, for each byte value, the last pattern
 * position that holds it. On a mismatch, Search looks up the byte just past the current window in
 * that table and jumps the window forward.
 */
using System;
using Resources;

namespace Utilities
{
    public class PatternSearcher
    {
        public const byte WildcardByte = 42;

        /// <summary>
        /// Indexed by byte value. Each entry holds the last position of that byte in the pattern,
        /// or -1 if the byte does not occur.
        /// </summary>
        private readonly int[] lastIndex = new int[256];
        private byte[] pattern = Array.Empty<byte>();
        private bool useWildcard;

        public PatternSearcher() => ((Span<int>)lastIndex).Fill(-1);
        public PatternSearcher(byte[] f, bool g = false) => SetPattern(f, g);

        public void SetPattern(byte[] f, bool g = false)
        {
            pattern = f;
            useWildcard = g;
            ((Span<int>)lastIndex).Fill(-1);
            // Later positions overwrite earlier ones, so the pattern {1,2,1} leaves lastIndex[1]
            // at 2.
            for (var i = 0; i < f.Length; i++)
                lastIndex[f[i]] = i;
        }

        /// <summary>
        /// g picks which occurrence to report: 1 gives the first. The result is the start index of
        /// the match, or -1.
        /// </summary>
        public int Search(byte[] f, int g = 1)
        {
            if (f.Length < pattern.Length) throw new ArgumentException(StringTable.GetString70());
            if (g < 1) throw new ArgumentOutOfRangeException(StringTable.GetString71(), StringTable.GetString72());
            if (pattern.Length == 0 || f.Length == 0) return -1;
            // length is one past the end of the current window.
            int i = 0, j = 0, length = pattern.Length;
            while (i < f.Length)
            {
                if (f[i] == pattern[j] || (useWildcard && pattern[j] == 42))
                {
                    if (j == pattern.Length - 1)
                    {
                        if (g == 1) return i - j;
                        else
                        {
                            // When g is above 1, each full match is counted down and matching
                            // restarts at the next byte, with the window following it.
                            g--;
                            j = 0;
                            length = i + 1 + pattern.Length;
                        }
                    }
                    else j++;
                    i++;
                }
                else
                {
                    if (length >= f.Length) break;
                    // If the byte after the window last occurs at pattern index k, the new window
                    // starts at length - k. For example, with length 4 and k = 1, i becomes 3;
                    // with k = -1, the window starts just past that byte.
                    var k = lastIndex[f[length]];
                    // With wildcards, the jump is never longer than one that lines up the last
                    // wildcard with that byte.
                    if (useWildcard) k = Math.Max(k, lastIndex[42]);
                    i = length - k;
                    j = 0;
                    length = i + pattern.Length;
                    if (length > f.Length) break;
                }
            }
            return -1;
        }
    }
}
