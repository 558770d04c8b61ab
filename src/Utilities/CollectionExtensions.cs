/*
 * Extension helpers for lists, arrays, array segments, byte sequences, dictionaries and
 * enumerables. The append helpers grow the first array with Array.Resize and copy the second
 * sequence into the new tail. The Slice overloads pass a start/end pair by reference through
 * Helpers.ValidateRange, then build an ArraySegment whose length is end minus start.
 */
using System;
using System.Collections.Generic;
using Resources;

namespace Utilities
{
    public static class CollectionExtensions
    {
        public static void FillAll<T>(this List<T> list, T value)
        {
            for (var i = 0; i < list.Count; i++)
                list[i] = value;
        }

        /// <summary>
        /// Sets count elements starting at start to value and appends when the range runs past the
        /// end. For example, with Count 3, start 2 and count 3, index 2 is overwritten and two items
        /// are added. If start is beyond Count, the gap is filled with value too, because appending
        /// starts at Count.
        /// </summary>
        public static void FillRange<T>(this List<T> list, T value, int start, int count)
        {
            var oldCount = list.Count;
            if (oldCount < start + count)
            {
                for (var i = start; i < oldCount; i++) list[i] = value;
                for (var i = oldCount; i < start + count; i++) list.Add(value);
            }
            else
            {
                for (var i = start; i < start + count; i++) list[i] = value;
            }
        }

        public static T[] AppendArray<T>(this T[] array, T[] tail)
        {
            if (array == null) throw new ArgumentNullException(StringTable.GetString74());
            if (tail == null) throw new ArgumentNullException(StringTable.GetString75());
            // When either array is empty, the other input is returned as it is rather than as a
            // new array.
            if (array.Length == 0) return tail;
            if (tail.Length == 0) return array;
            var oldLength = array.Length;
            Array.Resize(ref array, oldLength + tail.Length);
            Array.Copy(tail, 0, array, oldLength, tail.Length);
            return array;
        }

        public static T[] AppendSpan<T>(this T[] array, Span<T> tail)
        {
            if (array == null) throw new ArgumentNullException(StringTable.GetString74());
            // Only a default span equals default(Span<T>); an empty span over an array passes this
            // check.
            if (tail == default(Span<T>)) throw new ArgumentNullException(StringTable.GetString75());
            var oldLength = array.Length;
            Array.Resize(ref array, oldLength + tail.Length);
            // added views the newly added tail of the resized array, so CopyTo writes straight
            // into it.
            Span<T> added = new Span<T>(array, oldLength, tail.Length);
            tail.CopyTo(added);
            return array;
        }

        /// <summary>
        /// ArraySegment 生成のためのメソッド。
        /// 例: arrayName.Slice(12);
        /// </summary>
        public static ArraySegment<T> Slice<T>(this T[] array,
            int start = 0, int end = 0)
        {
            if (array == null) throw new ArgumentNullException(StringTable.GetString5());
            Helpers.ValidateRange(array.Length, ref start, ref end);
            // end is the exclusive end index, so start 2 and end 5 give a segment of 3 elements.
            return new ArraySegment<T>(array, start, end - start);
        }

        public static ArraySegment<T> Slice<T>(
            ArraySegment<T> segment,
            int start = 0, int end = 0)
        {
            Helpers.ValidateRange(segment.Count, ref start, ref end);
            return segment.CreateSegment(start, end - start);
        }

        public static ArraySegment<T> CreateSegment<T>(
             this ArraySegment<T> segment,
            int offset, int count)
        {
            // offset counts from the segment's own start.
            return new ArraySegment<T>(segment.Array, segment.Offset + offset, count);
        }

        /// <summary>
        /// A plain search that returns the start of the first match of pattern, or -1. For buffer
        /// {1,1,2} and pattern {1,2}: at i 1 the partial match fails, so i goes back to 0 and the
        /// loop moves it to 1. Then i 2 completes the match, and the method returns 2 - 2 + 1 = 1.
        /// </summary>
        public static int IndexOfSequence(this byte[] buffer, byte[] pattern)
        {
            int matched = 0;
            for (int i = 0; i < buffer.Length; i++)
            {
                if (buffer[i] == pattern[matched])
                {
                    matched++;
                    if (matched == pattern.Length)
                        return i - matched + 1;
                }
                else
                {
                    // Rewinds so that the loop's i++ retries from the byte after the start of the
                    // failed partial match.
                    i -= matched;
                    matched = 0;
                }
            }
            return -1;
        }

        public static TValue GetOrCreate<TKey, TValue>(
            this Dictionary<TKey, TValue> dictionary,
            TKey key)
            where TValue: new()
        {
            // A missing key gets a new TValue stored in the dictionary, so later calls return that
            // same instance.
            if (!dictionary.TryGetValue(key, out var value))
            {
                dictionary[key] = value = new TValue();
            }
            return value;
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }
    }
}
