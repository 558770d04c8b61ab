/*
 * Holds a reader, an address delegate, a value type, an offset and an optional offset array. Value
 * reads and writes an untyped value at the address the delegate returns, moved as a field is:
 * through the pointer path (Offsets), then by the offset (GetIndex).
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
		private readonly MemoryAccessor mng;
		private readonly Func<IntPtr> ptrGetter;
		private readonly int myOffset;
		private readonly int[] offsets;
		private readonly Type valType;

		public OffsetMemberAccessor(MemoryAccessor memory, Func<IntPtr> pointer, Type valType, int offset = 0, int[] offsets = null)
		{
			mng = memory;
			ptrGetter = pointer;
			myOffset = offset;
			this.offsets = offsets;
			this.valType = valType;
		}

		public MemoryAccessor GetReader()
		{
			return mng;
		}

		public Func<IntPtr> GetAddressGetter()
		{
			return ptrGetter;
		}

		public int GetIndex()
		{
			return myOffset;
		}

		public int[] Offsets => offsets;

		public Type GetValueType()
		{
			return valType;
		}

		private IntPtr Target() => ChainExtensions.ResolveField(GetReader(), GetAddressGetter().Invoke(), offsets, myOffset);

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
