/*
 * Holds a reader, an address delegate, a value type, an offset and an optional offset array. Value
 * reads and writes an untyped value at the address the delegate returns, moved as a field is:
 * through the pointer path (Offsets), then by the offset (GetOffset).
 */
using System;
using App.Controls;

namespace Native
{
	/// <summary>
	/// Provides an interface to read and modify a value in memory whose address is obtained through a getter,
	/// together with an offset and optional offsets.
	/// </summary>
	public class OffsetMemberAccessor : MemberAccessorBase, IValueAccessor<object>, IRecordSource
	{
		private readonly MemoryAccessor memory;
		private readonly Func<IntPtr> ptrGetter;
		private readonly int offset;
		private readonly int[] offsets;
		private readonly Type valType;

		public OffsetMemberAccessor(MemoryAccessor memory, Func<IntPtr> pointer, Type valType, int offset = 0, int[] offsets = null)
		{
			this.memory = memory;
			ptrGetter = pointer;
			this.offset = offset;
			this.offsets = offsets;
			this.valType = valType;
		}

		public MemoryAccessor GetReader()
		{
			return memory;
		}

		public Func<IntPtr> GetAddressGetter()
		{
			return ptrGetter;
		}

		public int GetOffset()
		{
			return offset;
		}

		public int[] Offsets => offsets;

		public Type GetValueType()
		{
			return valType;
		}

		private IntPtr Target() => ChainExtensions.ResolveField(GetReader(), GetAddressGetter().Invoke(), offsets, offset);

		public override object Value
		{
			get => GetReader().ReadObject(Target(), GetValueType());
			set
			{
				// A null assignment is ignored rather than written, unlike ObjectMemberAccessor,
				// which passes null on.
				if (value != null) {
					GetReader().WriteObject(Target(), value);
				}
			}
		}

		public PointerPair Fetch() => ChainExtensions.Fetch(GetReader(), Target());
	}
}
