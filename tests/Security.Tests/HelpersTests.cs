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
            Assert.Equal(new byte[] { 0xAB, 0xC0 }, Helpers.HexToBytes("ABC"));
            Assert.Equal("0A FF", Helpers.BytesToHex(new byte[] { 0x0A, 0xFF }, " "));
            Assert.Equal("FF01", Helpers.BytesToHex(new byte[] { 0, 0xFF, 1, 2 }, 1, 2));
            Assert.Equal((sbyte)-1, Helpers.ParseHex("FF", typeof(sbyte)));
            Assert.Equal(0x1234u, Helpers.ParseHex("1234", typeof(uint)));
            Assert.Throws<InvalidOperationException>(() => Helpers.ParseHex("10", typeof(string)));
            Assert.Equal("Leon", Helpers.TrimAtNull("Leon\0\0xx"));
            Assert.True(Helpers.MatchesAsciiPrefix("ab", new byte[] { 0x61, 0x62, 0 }));
            Assert.False(Helpers.MatchesAsciiPrefix("ab", new byte[] { 0x61, 0x62, 0x63 }));
            Assert.False(Helpers.MatchesAsciiPrefix("ab", new byte[] { 0x61 }));
        }

        [Fact]
        public void WildcardPatternFindsTheFirstAndTheNthMatch()
        {
            byte[] pattern = Helpers.HexToBytesWildcard("AB ** CD", out bool wild);
            Assert.True(wild);
            Assert.Equal(new byte[] { 0xAB, PatternSearcher.WildcardByte, 0xCD }, pattern);
            byte[] buffer = { 0, 0xAB, 1, 0xCD, 0xAB, 2, 0xCD, 0, 0, 0 };
            var searcher = new PatternSearcher(pattern, true);
            Assert.Equal(1, searcher.Search(buffer));
            Assert.Equal(4, searcher.Search(buffer, 2));
            Assert.Equal(-1, new PatternSearcher(pattern, false).Search(buffer));
            Assert.Equal(1, new byte[] { 1, 1, 2, 3 }.IndexOfSequence(new byte[] { 1, 2 }));
        }

        [Fact]
        public void PatternSearchRejectsAShortBufferAndAnOccurrenceBelowOne()
        {
            var searcher = new PatternSearcher(new byte[] { 1, 2, 3 });
            Assert.Throws<ArgumentException>(() => searcher.Search(new byte[] { 1, 2 }));
            Assert.Throws<ArgumentOutOfRangeException>(() => searcher.Search(new byte[] { 1, 2, 3, 4 }, 0));
        }

        [Fact]
        public void ValidateRangeWrapsNegativeIndexAndCountLikePython()
        {
            int index = -1, count = -3;
            Helpers.ValidateRange(10, ref index, ref count);
            Assert.Equal((9, 7), (index, count));
            index = 2; count = 0;
            Helpers.ValidateRange(10, ref index, ref count);
            Assert.Equal(10, count);
            index = -11; count = 1;
            Assert.Throws<ArgumentOutOfRangeException>(() => Helpers.ValidateRange(10, ref index, ref count));
            index = 0; count = -10;
            Assert.Throws<ArgumentOutOfRangeException>(() => Helpers.ValidateRange(10, ref index, ref count));
            index = 0; count = 0;
            Assert.Throws<ArgumentOutOfRangeException>(() => Helpers.ValidateRange(0, ref index, ref count));
        }

        [Fact]
        public void ArraySliceTakesAStartAndAnExclusiveEnd()
        {
            int[] data = Enumerable.Range(0, 10).ToArray();
            Assert.Equal(new[] { 7, 8, 9 }, data.Slice(-3));
            Assert.Equal(new[] { 2, 3, 4 }, data.Slice(2, 5));
            Assert.Equal(8, data.Slice(0, -2).Count);
            Assert.Throws<ArgumentOutOfRangeException>(() => data.Slice(10));
            Assert.Throws<ArgumentNullException>(() => ((int[])null).Slice());
        }

        [Fact]
        public void RangeCountsUpOrDownExcludingTheEndAndRejectsStepZero()
        {
            Assert.Equal(new[] { 0, 2, 4 }, Helpers.Range(0, 5, 2));
            Assert.Equal(new[] { 5, 3, 1 }, Helpers.Range(5, 0, -2));
            Assert.Empty(Helpers.Range(0, 5, -1));
            var lazy = Helpers.Range(0, 5, 0);
            Assert.Throws<ArgumentException>(() => lazy.ToArray());
        }

        // PositionIndex, SliceRange and ArraySlicer are internal; they are reached by reflection.
        private static readonly Assembly Lib = typeof(Helpers).Assembly;
        private static readonly Type Index = Lib.GetType("Annotations.PositionIndex");
        private static object At(string how, int value) => Call(Index.GetMethod(how), null, value);
        private static object Between(object start, object end) => Activator.CreateInstance(Lib.GetType("Annotations.SliceRange"), start, end);
        private static T[] Slice<T>(T[] array, object range) =>
            (T[])Call(Lib.GetType("Annotations.ArraySlicer").GetMethod("Slice").MakeGenericMethod(typeof(T)), null, array, range);
        private static object Call(MethodInfo m, object target, params object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        [Fact]
        public void SliceRangeResolvesFromEndPositionsAndRejectsOutOfRange()
        {
            object end = Call(Index.GetMethod("End"), null);
            Assert.Equal(new[] { 7, 8, 9 }, Slice(Enumerable.Range(0, 10).ToArray(), Between(At("FromEnd", 3), end)));
            Assert.Equal(8, Call(Index.GetMethod("GetOffsetForLength"), At("FromEnd", 2), 10));
            object[] covariant = new[] { "a", "b", "c" };
            Assert.IsType<string[]>(Slice(covariant, Between(At("FromStart", 1), end)));
            Assert.Empty(Slice(new[] { 1, 2 }, Between(At("FromStart", 2), end)));
            Assert.Throws<ArgumentOutOfRangeException>(() => Slice(new int[10], Between(At("FromEnd", 12), end)));
            Assert.Throws<ArgumentOutOfRangeException>(() => Slice(new int[10], Between(At("FromStart", 5), At("FromStart", 3))));
            Assert.Throws<ArgumentOutOfRangeException>(() => At("FromEnd", -1));
        }
    }
}
