/*
 * Typed counterpart of OffsetMemberAccessor: it reads and writes a struct of type T0 at the
 * address the delegate returns on each call, moved as a field is: through the optional pointer
 * path (Offsets), then by the offset (GetOffset).
 */
using System;
using App.Controls;

namespace Native
{
	/// <summary>
	/// Provides an interface to read and modify a value of type <typeparamref name="T0"/> in memory whose address is
	/// obtained through a getter, together with an offset and optional offsets.
	/// </summary>
	public class TypedOffsetAccessor<T0> : IValueAccessor<T0>, IRecordSource
		where T0 : struct
	{
		private readonly MemoryAccessor memory;
		private readonly Func<IntPtr> ptrGetter;
		private readonly int offset;
		private readonly int[] offsets;

		public TypedOffsetAccessor(MemoryAccessor memory, Func<IntPtr> pointer, int offset = 0, int[] offsets = null)
		{
			this.memory = memory;
			ptrGetter = pointer;
			this.offset = offset;
			// Offsets stays null when none are given, so callers of Offsets must allow for null.
			this.offsets = offsets;
		}

		public MemoryAccessor MemoryReader
		{
			get => memory;
		}

		public Func<IntPtr> AddressGetter
		{
			get => ptrGetter;
		}

		public int GetOffset()
		{
			return offset;
		}

		public int[] Offsets => offsets;

		private IntPtr Target() => ChainExtensions.ResolveField(MemoryReader, AddressGetter.Invoke(), offsets, offset);

		public T0 Read()
		{
			return MemoryReader.ReadAs<T0>(Target());
		}

		public void Write(T0 value)
		{
			MemoryReader.WriteAs<T0>(Target(), value);
		}

		public PointerPair Fetch() => ChainExtensions.Fetch(MemoryReader, Target());
	}
}
