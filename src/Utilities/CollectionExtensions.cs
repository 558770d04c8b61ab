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
        public static void FillAll<T>(this List<T> f, T g)
        {
            for (var i = 0; i < f.Count; i++)
                f[i] = g;
        }

        /// <summary>
        /// Sets i elements starting at h to g and appends when the range runs past the end. For
        /// example, with Count 3, h 2 and i 3, index 2 is overwritten and two items are added. If h
        /// is beyond Count, the gap is filled with g too, because appending starts at Count.
        /// </summary>
        public static void FillRange<T>(this List<T> f, T g, int h, int i)
        {
            var j = f.Count;
            if (j < h + i)
            {
                for (var k = h; k < j; k++) f[k] = g;
                for (var l = j; l < h + i; l++) f.Add(g);
            }
            else
            {
                for (var m = h; m < h + i; m++) f[m] = g;
            }
        }

        public static T[] AppendArray<T>(this T[] f, T[] g)
        {
            if (f == null) throw new ArgumentNullException(StringTable.GetString74());
            if (g == null) throw new ArgumentNullException(StringTable.GetString75());
            // When either array is empty, the other input is returned as it is rather than as a
            // new array.
            if (f.Length == 0) return g;
            if (g.Length == 0) return f;
            var h = f.Length;
            Array.Resize(ref f, h + g.Length);
            Array.Copy(g, 0, f, h, g.Length);
            return f;
        }

        public static T[] AppendSpan<T>(this T[] f, Span<T> y)
        {
            if (f == null) throw new ArgumentNullException(StringTable.GetString74());
            // Only a default span equals default(Span<T>); an empty span over an array passes this
            // check.
            if (y == default(Span<T>)) throw new ArgumentNullException(StringTable.GetString75());
            var g = f.Length;
            Array.Resize(ref f, g + y.Length);
            // y2 views the newly added tail of the resized array, so CopyTo writes straight into
            // it.
            Span<T> y2 = new Span<T>(f, g, y.Length);
            y.CopyTo(y2);
            return f;
        }

        /// <summary>
        /// ArraySegment 生成のためのメソッド。
        /// 例: arrayName.Slice(12);
        /// </summary>
        public static ArraySegment<T> Slice<T>(this T[] f,
            int g = 0, int h = 0)
        {
            if (f == null) throw new ArgumentNullException(StringTable.GetString5());
            Helpers.ValidateRange(f.Length, ref g, ref h);
            // h is the exclusive end index, so g 2 and h 5 give a segment of 3 elements.
            return new ArraySegment<T>(f, g, h - g);
        }

        public static ArraySegment<T> Slice<T>(
            ArraySegment<T> segment,
            int f = 0, int g = 0)
        {
            Helpers.ValidateRange(segment.Count, ref f, ref g);
            return segment.CreateSegment(f, g - f);
        }

        public static ArraySegment<T> CreateSegment<T>(
             this ArraySegment<T> segment,
            int f, int g)
        {
            // f counts from the segment's own start.
            return new ArraySegment<T>(segment.Array, segment.Offset + f, g);
        }

        /// <summary>
        /// A plain search that returns the start of the first match of g, or -1. For f {1,1,2} and
        /// g {1,2}: at i 1 the partial match fails, so i goes back to 0 and the loop moves it to 1.
        /// Then i 2 completes the match, and the method returns 2 - 2 + 1 = 1.
        /// </summary>
        public static int IndexOfSequence(this byte[] f, byte[] g)
        {
            int h = 0;
            for (int i = 0; i < f.Length; i++)
            {
                if (f[i] == g[h])
                {
                    h++;
                    if (h == g.Length)
                        return i - h + 1;
                }
                else
                {
                    // Rewinds so that the loop's i++ retries from the byte after the start of the
                    // failed partial match.
                    i -= h;
                    h = 0;
                }
            }
            return -1;
        }

        public static TValue GetOrCreate<TKey, TValue>(
            this Dictionary<TKey, TValue> f,
            TKey g)
            where TValue: new()
        {
            // A missing key gets a new TValue stored in the dictionary, so later calls return that
            // same instance.
            if (!f.TryGetValue(g, out var value))
            {
                f[g] = value = new TValue();
            }
            return value;
        }

        public static void ForEach<T>(this IEnumerable<T> f, Action<T> g)
        {
            foreach (var i in f)
                g(i);
        }
    }
}
