/*
 * Checks the helpers in Utilities: hex text to bytes and back, hex parsing into a chosen type, the
 * wildcard pattern search, Python-style index checks, slices and ranges, and the internal slice
 * types reached by reflection. Call and Slice rethrow the inner exception of a
 * TargetInvocationException, so Assert.Throws sees the exception thrown inside the method itself.
 */
using System;
using System.Linq;
using System.Reflection;
using Utilities;
using Xunit;

namespace Security.Tests
{
    public class HelpersTests
    {
        [Fact]
        public void HexNumberAndTextConversions()
        {
            Assert.Equal(new byte[] { 0x1F, 0xA0 }, Helpers.HexToBytes("1F a0"));
            // Spaces between digits are ignored and case does not matter. An odd digit count pads
            // the last byte on the right, so ABC gives AB C0.
            Assert.Equal(new byte[] { 0xAB, 0xC0 }, Helpers.HexToBytes("ABC"));
            Assert.Equal("0A FF", Helpers.BytesToHex(new byte[] { 0x0A, 0xFF }, " "));
            // FF parsed as sbyte wraps to -1, while a non-numeric target type throws.
            Assert.Equal((sbyte)-1, Helpers.ParseHex("FF", typeof(sbyte)));
            Assert.Throws<InvalidOperationException>(() => Helpers.ParseHex("10", typeof(string)));
            Assert.Equal("Leon", Helpers.TrimAtNull("Leon\0xx"));
            // The prefix must be followed by a zero byte, so "ab" followed by 'c' does not match.
            Assert.True(Helpers.MatchesAsciiPrefix("ab", new byte[] { 0x61, 0x62, 0 }));
            Assert.False(Helpers.MatchesAsciiPrefix("ab", new byte[] { 0x61, 0x62, 0x63 }));
        }

        [Fact]
        public void WildcardPatternFindsTheFirstAndTheNthMatch()
        {
            // ** stands for any single byte and sets wild, giving a three-byte pattern with a free
            // middle byte.
            byte[] pattern = Helpers.HexToBytesWildcard("AB ** CD", out bool wild);
            Assert.True(wild);
            byte[] buffer = { 0, 0xAB, 1, 0xCD, 0xAB, 2, 0xCD, 0, 0, 0 };
            var searcher = new PatternSearcher(pattern, true);
            // The matches are at 1 and 4. The second argument picks the nth match counting from 1,
            // so 0 throws. Without true, the same pattern finds nothing, and a buffer shorter than
            // the pattern is rejected.
            Assert.Equal((1, 4), (searcher.Search(buffer), searcher.Search(buffer, 2)));
            Assert.Equal(-1, new PatternSearcher(pattern).Search(buffer));
            Assert.Throws<ArgumentException>(() => searcher.Search(new byte[] { 1, 2 }));
            Assert.Throws<ArgumentOutOfRangeException>(() => searcher.Search(buffer, 0));
            // After a counted match the next jump works from the window that follows it.
            Assert.Equal(5, new PatternSearcher(new byte[] { 1 }).Search(new byte[] { 2, 1, 1, 2, 2, 1 }, 3));
        }

        [Fact]
        public void ValidateRangeWrapsNegativeIndexAndCountLikePython()
        {
            // Each negative value is taken from the length, so -1 gives 9 and -3 gives 7. Index
            // -11 lies before the start and count -10 is rejected as well.
            int index = -1, count = -3;
            Helpers.ValidateRange(10, ref index, ref count);
            Assert.Equal((9, 7), (index, count));
            index = -11; count = 1;
            Assert.Throws<ArgumentOutOfRangeException>(() => Helpers.ValidateRange(10, ref index, ref count));
            index = 0; count = -10;
            Assert.Throws<ArgumentOutOfRangeException>(() => Helpers.ValidateRange(10, ref index, ref count));
        }

        [Fact]
        public void ArraySliceTakesAStartAndAnExclusiveEnd()
        {
            int[] data = Enumerable.Range(0, 10).ToArray();
            // Slice(-3) starts three from the end and Slice(2, 5) stops before 5. Slice(0, -2)
            // stops two from the end, leaving 8 items, and a start equal to the length throws.
            Assert.Equal(new[] { 7, 8, 9 }, data.Slice(-3));
            Assert.Equal(new[] { 2, 3, 4 }, data.Slice(2, 5));
            Assert.Equal(8, data.Slice(0, -2).Count);
            Assert.Throws<ArgumentOutOfRangeException>(() => data.Slice(10));
        }

        [Fact]
        public void RangeCountsUpOrDownExcludingTheEndAndRejectsStepZero()
        {
            // The end is excluded in both directions, and a step pointing away from the end yields
            // nothing. ToArray forces enumeration inside the lambda, so Assert.Throws catches the
            // error from step zero.
            Assert.Equal(new[] { 0, 2, 4 }, Helpers.Range(0, 5, 2));
            Assert.Equal(new[] { 5, 3, 1 }, Helpers.Range(5, 0, -2));
            Assert.Empty(Helpers.Range(0, 5, -1));
            Assert.Throws<ArgumentException>(() => Helpers.Range(0, 5, 0).ToArray());
        }

        // PositionIndex, SliceRange and ArraySlicer are internal, so reflection reaches them.
        private static readonly Assembly Lib = typeof(Helpers).Assembly;
        /// <summary>
        /// Looks up the named static method on the type in Annotations within the library assembly
        /// and invokes it with args.
        /// </summary>
        private static object Call(string type, string method, params object[] args)
        {
            try { return Lib.GetType("Annotations." + type).GetMethod(method).Invoke(null, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }
        /// <summary>
        /// Builds a SliceRange from two PositionIndex values through its constructor.
        /// </summary>
        private static object Range(object start, object end) => Activator.CreateInstance(Lib.GetType("Annotations.SliceRange"), start, end);
        /// <summary>
        /// Closes the generic Slice over T before invoking it with the array and the range.
        /// </summary>
        private static T[] Slice<T>(T[] array, object range)
        {
            try { return (T[])Lib.GetType("Annotations.ArraySlicer").GetMethod("Slice").MakeGenericMethod(typeof(T)).Invoke(null, new[] { array, range }); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        [Fact]
        public void SliceRangeResolvesFromEndPositionsAndRejectsOutOfRange()
        {
            object end = Call("PositionIndex", "End");
            // FromEnd(3) to End over 0 to 9 gives 7, 8, 9.
            Assert.Equal(new[] { 7, 8, 9 }, Slice(Enumerable.Range(0, 10).ToArray(), Range(Call("PositionIndex", "FromEnd", 3), end)));
            object[] covariant = new[] { "a", "b", "c" };
            // The variable is typed object[] but holds a string[], and the slice keeps the runtime
            // string[] type.
            Assert.IsType<string[]>(Slice(covariant, Range(Call("PositionIndex", "FromStart", 1), end)));
            // On a 10-element array, FromEnd(12) lies before the start and a start of 5 with an
            // end of 3 is out of range. FromEnd with a negative value throws as soon as it is
            // created.
            Assert.Throws<ArgumentOutOfRangeException>(() => Slice(new int[10], Range(Call("PositionIndex", "FromEnd", 12), end)));
            Assert.Throws<ArgumentOutOfRangeException>(() => Slice(new int[10], Range(Call("PositionIndex", "FromStart", 5), Call("PositionIndex", "FromStart", 3))));
            Assert.Throws<ArgumentOutOfRangeException>(() => Call("PositionIndex", "FromEnd", -1));
        }
    }
}
