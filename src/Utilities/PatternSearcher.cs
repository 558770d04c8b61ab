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
        public PatternSearcher(byte[] pattern, bool wildcard = false) => SetPattern(pattern, wildcard);

        public void SetPattern(byte[] value, bool wildcard = false)
        {
            pattern = value;
            useWildcard = wildcard;
            ((Span<int>)lastIndex).Fill(-1);
            // Later positions overwrite earlier ones, so the pattern {1,2,1} leaves lastIndex[1]
            // at 2.
            for (var i = 0; i < value.Length; i++)
                lastIndex[value[i]] = i;
        }

        /// <summary>
        /// occurrence picks which match to report: 1 gives the first. The result is the start index
        /// of the match, or -1.
        /// </summary>
        public int Search(byte[] buffer, int occurrence = 1)
        {
            if (buffer.Length < pattern.Length) throw new ArgumentException(StringTable.GetString70());
            if (occurrence < 1) throw new ArgumentOutOfRangeException(StringTable.GetString71(), StringTable.GetString72());
            if (pattern.Length == 0 || buffer.Length == 0) return -1;
            // length is one past the end of the current window.
            int i = 0, j = 0, length = pattern.Length;
            while (i < buffer.Length)
            {
                if (buffer[i] == pattern[j] || (useWildcard && pattern[j] == WildcardByte))
                {
                    if (j == pattern.Length - 1)
                    {
                        if (occurrence == 1) return i - j;
                        else
                        {
                            // When occurrence is above 1, each full match is counted down and
                            // matching restarts at the next byte, with the window following it.
                            occurrence--;
                            j = 0;
                            length = i + 1 + pattern.Length;
                        }
                    }
                    else j++;
                    i++;
                }
                else
                {
                    if (length >= buffer.Length) break;
                    // If the byte after the window last occurs at pattern index k, the new window
                    // starts at length - k. For example, with length 4 and k = 1, i becomes 3;
                    // with k = -1, the window starts just past that byte.
                    var k = lastIndex[buffer[length]];
                    // With wildcards, the jump is never longer than one that lines up the last
                    // wildcard with that byte.
                    if (useWildcard) k = Math.Max(k, lastIndex[WildcardByte]);
                    i = length - k;
                    j = 0;
                    length = i + pattern.Length;
                    if (length > buffer.Length) break;
                }
            }
            return -1;
        }
    }
}
