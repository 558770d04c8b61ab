/*
 * Position counted from the start or from the end of a sequence, packed into one int. Start
 * positions are stored as they are and end positions as their bitwise complement, so any negative
 * value means from the end. End() is ^0 and is stored as -1; FromEnd(2) stores -3, and GetOffset
 * turns it back into 2.
 */
using System;
using System.Runtime.CompilerServices;
using Resources;

namespace Annotations
{
	internal readonly struct PositionIndex : IEquatable<PositionIndex>
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public PositionIndex(int value, bool fromEnd = false)
		{
			if (value < 0)
			{
				throw new ArgumentOutOfRangeException(StringTable.GetString0(), StringTable.GetString1());
			}
			if (fromEnd)
			{
				this.value = ~value;
				return;
			}
			this.value = value;
		}

		/// <summary>
		/// Stores the raw packed value without checks; only the static factories call it.
		/// </summary>
		private PositionIndex(int value)
		{
			this.value = value;
		}

		public static PositionIndex Start()
		{
			return new PositionIndex(0);
		}

		public static PositionIndex End()
		{
			return new PositionIndex(-1);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PositionIndex FromStart(int value)
		{
			if (value < 0)
			{
				throw new ArgumentOutOfRangeException(StringTable.GetString0(), StringTable.GetString1());
			}
			return new PositionIndex(value);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PositionIndex FromEnd(int value)
		{
			if (value < 0)
			{
				throw new ArgumentOutOfRangeException(StringTable.GetString0(), StringTable.GetString1());
			}
			return new PositionIndex(~value);
		}

		public int GetOffset()
		{
			if (this.value < 0)
			{
				return ~this.value;
			}
			return this.value;
		}

		public bool IsFromEnd()
		{
			return this.value < 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public int GetOffsetForLength(int length)
		{
			// For a from-end value v, v + length + 1 equals length minus the offset: ^2 is stored
			// as -3, so with length 10 this gives 8.
			int offset = this.value;
			if (this.IsFromEnd())
			{
				offset += length + 1;
			}
			return offset;
		}

		public override bool Equals(object obj)
		{
			if (obj is PositionIndex)
			{
				PositionIndex other = (PositionIndex)obj;
				return this.value == other.value;
			}
			return false;
		}

		public bool Equals(PositionIndex other)
		{
			return this.value == other.value;
		}

		public override int GetHashCode()
		{
			// The hash is the packed value, so ^0 (-1) and index 0 hash differently.
			return this.value;
		}

		/// <summary>
		/// A negative int throws here rather than becoming a from-end position.
		/// </summary>
		public static implicit operator PositionIndex(int value)
		{
			return FromStart(value);
		}

		public override string ToString()
		{
			if (this.IsFromEnd())
			{
				return StringTable.GetString2() + ((uint)this.GetOffset()).ToString();
			}
			return ((uint)this.GetOffset()).ToString();
		}

		private readonly int value;
	}
}
