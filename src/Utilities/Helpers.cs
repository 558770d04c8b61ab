/*
 * Static helpers with no shared state: hex text to numbers or bytes and back, array and sequence
 * joining, binary search over sorted lists, Python-style ranges, index/count normalization, and
 * matching text against NUL-terminated byte buffers. Every binary search overload ends in the
 * comparison-based core, and the value lookups wrap it to return the element or default.
 * Separators, padding and error messages come from the string table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Utilities
{
    public static class Helpers
    {
        /// <summary>
        /// Formats with a format string from the string table and a null provider, so the current
        /// culture applies.
        /// </summary>
        public static string ToFormattedString(IFormattable value)
            => value.ToString(Resources.StringTable.GetString55(), null);

        public static object ParseHex(string text, Type type)
        {
            // Dispatches on the type code, so an enum type parses as its underlying integer and
            // the boxed result is that integer, not the enum. Signed targets read hex as two's
            // complement, so "FF" as SByte gives -1.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte: return sbyte.Parse(text, NumberStyles.AllowHexSpecifier);
                case TypeCode.Byte: return byte.Parse(text, NumberStyles.AllowHexSpecifier);
                case TypeCode.Int16: return short.Parse(text, NumberStyles.AllowHexSpecifier);
                case TypeCode.UInt16: return ushort.Parse(text, NumberStyles.AllowHexSpecifier);
                case TypeCode.Int32: return int.Parse(text, NumberStyles.AllowHexSpecifier);
                case TypeCode.UInt32: return uint.Parse(text, NumberStyles.AllowHexSpecifier);
                case TypeCode.Int64: return long.Parse(text, NumberStyles.AllowHexSpecifier);
                case TypeCode.UInt64: return ulong.Parse(text, NumberStyles.AllowHexSpecifier);
            }

            throw new InvalidOperationException(string.Format(Resources.StringTable.GetString56(), type));
        }

        /// <summary>1文字を16進数の値として取得する</summary>
        public static int HexDigitValue(char c)
        {
            // 空白
            if (c == ' ')
            {
                // A space counts as digit zero.
                return 0;
            }

            int code = c;
            // The offsets map '0'-'9' from 0x30, 'A'-'F' from 0x37 and 'a'-'f' from 0x57: 'B' is
            // 0x42 - 0x37 = 11 and 'f' is 0x66 - 0x57 = 15. Only those characters and space give a
            // value in 0-15.
            return code - (code < 0x3A ? /* 数字 */ 0x30 : (code < 0x61 ? /* アルファベット大文字 */ 0x37 : /* アルファベット小文字 */ 0x57));
        }

        /// <summary>16進数文字列をバイト配列に変換する</summary>
        public static byte[] HexToBytes(string text)
        {
            // Removes every occurrence of one table string before pairing digits. If the remaining
            // length is odd, a table string is appended so the last digit has a partner.
            text = text.Replace(Resources.StringTable.GetString57(), Resources.StringTable.GetString12());
            if ((text.Length % 2) != 0)
            {
                text += Resources.StringTable.GetString57();
            }

            byte[] bytes = new byte[text.Length >> 1];
            for (int index = 0; index < bytes.Length; ++index)
            {
                // The first digit fills the upper nibble: "1F" gives (1 << 4) + 15 = 31.
                bytes[index] = (byte)((HexDigitValue(text[index << 1]) << 4) + (HexDigitValue(text[(index << 1) + 1])));
            }

            return bytes;
        }

        /// <summary>バイト配列を16進数文字列に変換する</summary>
        /// <param name="bytes">バイト配列</param>
        public static string BytesToHex(byte[] bytes, string separator = "")
        {
            // BitConverter.ToString yields upper-case pairs such as "0A-FF", and every occurrence
            // of the table string is then replaced by separator.
            return BitConverter.ToString(bytes).Replace(Resources.StringTable.GetString58(), separator);
        }

        public static string BytesToHex(byte[] bytes, int start, int length, string separator = "")
        {
            return BitConverter.ToString(bytes, start, length).Replace(Resources.StringTable.GetString58(), separator);
        }

        public static byte[] HexToBytesWildcard(string text, out bool hasWildcard)
        {
            hasWildcard = false;

            // 曖昧なら、対象フラグを立てる
            if (text.Contains('*'))
            {
                // Swaps one table string for another so the text can go through HexToBytes, and
                // records in the flag that the input held '*'.
                text = text.Replace(Resources.StringTable.GetString59(), Resources.StringTable.GetString60());
                hasWildcard = true;
            }

            return HexToBytes(text);
        }

        public static string TrimAtNull(string text)
        {
            // Keeps everything before the first NUL. Text without a NUL is returned unchanged.
            int index = text.IndexOf('\0');
            if (index != -1)
            {
                text = text.Substring(0, index);
            }

            return text;
        }

        /// <summary>複数の配列を1つの配列に結合する関数</summary>
        public static T[] ConcatArrays<T>(params T[][] arrays)
        {
            int totalLength = 0; // 結合後の配列の長さ
            int offset = 0; // コピーするインデックス

            // 長さを決める
            foreach (T[] array in arrays)
            {
                totalLength += array.Length;
            }

            // The first pass sums the lengths so the result is allocated once. The second copies
            // in argument order, so [1,2] and [3] land at offsets 0 and 2.
            T[] result = new T[totalLength];
            foreach (T[] array in arrays)
            {
                Array.Copy(array, 0, result, offset, array.Length);
                offset += array.Length;
            }

            return result;
        }

        public static IEnumerable<T> ConcatEnumerables<T>(params IEnumerable<T>[] list)
        {
            return list.SelectMany(items => items);
        }

        /// <summary>IEnumerable内の要素すべてに渡って2分探索を行い、ヒットした要素のインデックスを返す。</summary>
        public static int BinarySearchIndex<TA, TV>(IList<TA> list, TV key, int start, int count, Func<TA, TV, int> selector)
        {
            // Searches the inclusive window start..start+count-1, and count 0 returns -1 without
            // reading the list. selector must be negative when key sorts before the item and
            // positive when it sorts after, so the list must be ordered to match.
            int low = start, high = start + count - 1;
            while (low <= high)
            {
                int mid = low + ((high - low) >> 1);
                int comparison = selector(list[mid], key);
                if (comparison == 0)
                {
                    // When there are duplicates, this returns whichever matching index is probed
                    // first, which is not necessarily the lowest.
                    return mid;
                }

                if (comparison < 0)
                {
                    high = mid - 1;
                }
                else
                {
                    low = mid + 1;
                }
            }

            return -1;
        }

        public static int BinarySearchIndex<TA, TV>(IList<TA> list, TV key, int start, int count, Func<TA, TV> selector)
            where TV : IComparable
        {
            // Compares key.CompareTo(item value), which fits a list sorted ascending by that
            // value. For values 10, 20, 30 and key 30: mid 1 compares positive, so low becomes 2,
            // and mid 2 matches.
            return BinarySearchIndex(list, key, start, count, (item, value) => value.CompareTo(selector(item)));
        }

        public static int BinarySearchIndex<TA, TV>(IList<TA> list, TV key, Func<TA, TV> selector)
            where TV : IComparable
        {
            return BinarySearchIndex(list, key, 0, list.Count, selector);
        }

        public static TA BinarySearchValue<TA, TV>(IList<TA> list, TV key, Func<TA, TV> selector)
            where TV : IComparable
        {
            int index = BinarySearchIndex(list, key, selector);
            if (index != -1)
            {
                return list[index];
            }

            // When nothing is found this returns default(TA), which looks the same as a stored
            // default element.
            return default;
        }

        public static int BinarySearchIndex<TA, TV>(IList<TA> list, TV key, Func<TA, TV, int> selector)
            where TV : IComparable
        {
            return BinarySearchIndex(list, key, 0, list.Count, selector);
        }

        public static TA BinarySearchValue<TA, TV>(IList<TA> list, TV key, Func<TA, TV, int> selector)
            where TV : IComparable
        {
            int index = BinarySearchIndex(list, key, selector);
            if (index != -1)
            {
                return list[index];
            }

            return default;
        }

        /// <summary>値返す簡単な無名関数を返す関数</summary>
        public static Func<T> ConstantFunc<T>(T value)
            => () => value;

        /// <summary>python の range をほぼ再現</summary>
        public static IEnumerable<int> Range(int start, int end, int step = 1)
        {
            // Because this method is an iterator, the exception appears when enumeration starts,
            // not at the call.
            if (step == 0)
            {
                throw new ArgumentException(Resources.StringTable.GetString311());
            }

            // Counts upward and excludes end: Range(0, 5, 2) yields 0, 2, 4.
            if (start < end && step > 0)
            {
                for (int value = start; value < end; value += step)
                {
                    yield return value;
                }

                yield break;
            }

            // Counts downward and excludes end: Range(5, 0, -2) yields 5, 3, 1. A step whose sign
            // points away from end yields nothing.
            if (start > end && step < 0)
            {
                for (int value = start; value > end; value += step)
                {
                    yield return value;
                }
            }
        }

        public static IEnumerable<int> Range(int count)
            => Range(0, count);

        public static Encoding GetTextEncoding()
            => Encoding.GetEncoding(Resources.StringTable.GetString65());

        public static void ValidateRange(int length, ref int index, ref int count)
        {
            // -length <= index < 0「find」に負の値が与えられた場合
            if (index < 0 && index + length >= 0)
            {
                // Wraps like Python: index -1 with length 10 becomes 9.
                index = index + length;
            }

            // An index below -length stays negative and fails here, and so does any index when
            // length is 0.
            if (index < 0 || index >= length)
            {
                throw new ArgumentOutOfRangeException(string.Format(Resources.StringTable.GetString61(), Resources.StringTable.GetString62(), index));
            }

            // count == 0現在位置から検索を行う
            if (count == 0)
            {
                count = length;
            }
            // -length <= count < 0「count」に負の値が与えられた場合
            else if (count < 0 && count + length > 0)
            {
                // Count -3 with length 10 becomes 7. A count of -length gives 0, is left
                // unconverted, and fails the next check.
                count = count + length;
            }

            if (count <= 0 || count > length)
            {
                throw new ArgumentOutOfRangeException(string.Format(Resources.StringTable.GetString63(), Resources.StringTable.GetString64(), count));
            }
        }

        /// <summary>テキストが前方一致するかどうか</summary>
        public static bool MatchesAsciiPrefix(string text, ReadOnlySpan<byte> bytes)
        {
            // 短かったり、違う
            if (bytes.Length < text.Length || (bytes.Length > text.Length && bytes[text.Length] != 0))
            {
                // Matches only when bytes holds text exactly, followed by nothing or by a NUL:
                // "ab" matches {0x61, 0x62, 0} but not {0x61, 0x62, 0x63}.
                return false;
            }

            // 前方一致をチェック
            for (int index = 0; index < text.Length; index++)
            {
                // Compares each char code with the byte value, so only characters below 256 can
                // match.
                if (text[index] != bytes[index])
                {
                    return false;
                }
            }

            return true;
        }

        public static string OrDefault(this string? value, string fallback)
        {
            if (string.IsNullOrEmpty(value))
            {
                return fallback;
            }

            return value!;
        }
    }
}
