/*
 * Reads and writes an untyped value in memory at an address taken from a delegate, using the
 * stored type to interpret reads.
 */
using System;
using App.Controls;

namespace Native
{
	/// <summary>
	/// Provides an interface to read and modify a value in memory whose address is obtained through a getter
	/// and whose type is given at construction.
	/// </summary>
	public class ObjectMemberAccessor : MemberAccessorBase, IValueAccessor<object>, IRecordSource
	{
		private readonly MemoryAccessor memory;
		private readonly Func<IntPtr> ptrGetter;
		private readonly Type valType;

		public ObjectMemberAccessor(MemoryAccessor memory, Func<IntPtr> pointer, Type valType)
		{
			this.memory = memory;
			ptrGetter = pointer;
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

		public Type GetValueType()
		{
			return valType;
		}

		public override object Value
		{
			// The address delegate runs on every access, so the value follows the address. Writes
			// hand the value, null included, straight to WriteObject, and the stored type is used
			// only for reads.
			get => GetReader().ReadObject(GetAddressGetter().Invoke(), GetValueType());
			set => GetReader().WriteObject(GetAddressGetter().Invoke(), value);
		}

		public PointerPair Fetch() => ChainExtensions.Fetch(GetReader(), GetAddressGetter().Invoke());
	}
}
