/*
 * Pair of PositionIndex bounds that resolves against a sequence length into an offset and a count,
 * as ArraySlicer needs. Equality and hashing combine both bounds; the static helpers fill the
 * missing side with the start or with ^0.
 */
using System;
using System.Runtime.CompilerServices;
using Resources;

namespace Annotations
{
	internal readonly struct SliceRange : IEquatable<SliceRange>
	{
		public PositionIndex Start()
		{
			return this.start;
		}

		public PositionIndex End()
		{
			return this.end;
		}

		public SliceRange(PositionIndex start, PositionIndex end)
		{
			this.start = start;
			this.end = end;
		}

		public override bool Equals(object obj)
		{
			if (obj is SliceRange)
			{
				SliceRange other = (SliceRange)obj;
				if (other.Start().Equals(this.Start()))
				{
					return other.End().Equals(this.End());
				}
			}
			return false;
		}

		public bool Equals(SliceRange other)
		{
			return other.Start().Equals(this.Start()) && other.End().Equals(this.End());
		}

		public override int GetHashCode()
		{
			return this.Start().GetHashCode() * 31 + this.End().GetHashCode();
		}

		public override string ToString()
		{
			return this.Start().ToString() + StringTable.GetString3() + this.End().ToString();
		}

		public static SliceRange FromStart(PositionIndex start)
		{
			return new SliceRange(start, PositionIndex.End());
		}

		public static SliceRange ToIndex(PositionIndex end)
		{
			return new SliceRange(PositionIndex.Start(), end);
		}

		public static SliceRange All()
		{
			return new SliceRange(PositionIndex.Start(), PositionIndex.End());
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ValueTuple<int, int> GetOffsetAndLength(int length)
		{
			int startOffset;
			PositionIndex startIndex = this.Start();
			if (startIndex.IsFromEnd())
			{
				startOffset = length - startIndex.GetOffset();
			}
			else
			{
				startOffset = startIndex.GetOffset();
			}
			int endOffset;
			PositionIndex endIndex = this.End();
			if (endIndex.IsFromEnd())
			{
				endOffset = length - endIndex.GetOffset();
			}
			else
			{
				endOffset = endIndex.GetOffset();
			}
			// Casting to uint turns negative offsets into huge values, so each comparison rejects
			// both sides of its bound. It throws for an end below zero or past length, and for a
			// start below zero or after the end; ^12.. on length 10 throws.
			if ((uint)endOffset > (uint)length || (uint)startOffset > (uint)endOffset)
			{
				throw new ArgumentOutOfRangeException(StringTable.GetString4());
			}
			return new ValueTuple<int, int>(startOffset, endOffset - startOffset);
		}

		private readonly PositionIndex start;

		private readonly PositionIndex end;
	}
}
