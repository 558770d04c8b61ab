/*
 * Reads and writes a value of struct type T0 through MemoryReader.ReadAs and WriteAs at the
 * address the delegate returns. The delegate runs on every call, so the accessor follows an
 * address that changes.
 */
using System;
using App.Controls;

namespace Native
{
	/// <summary>
	/// <para>Provides an interface to read and modify a value of type <typeparamref name="T0"/> at an address in memory.</para>
	/// </summary>
	public class TypedMemoryAccessor<T0> : IValueAccessor<T0>, IRecordSource
		where T0 : struct
	{
		private readonly MemoryAccessor memory;
		private readonly Func<IntPtr> ptrGetter;

		public TypedMemoryAccessor(MemoryAccessor memory, Func<IntPtr> pointer)
		{
			this.memory = memory;
			ptrGetter = pointer;
		}

		public MemoryAccessor MemoryReader
		{
			get => memory;
		}

		public Func<IntPtr> AddressGetter
		{
			get => ptrGetter;
		}

		public T0 Read()
		{
			return MemoryReader.ReadAs<T0>(AddressGetter.Invoke());
		}

		public void Write(T0 value)
		{
			MemoryReader.WriteAs<T0>(AddressGetter.Invoke(), value);
		}

		public PointerPair Fetch() => ChainExtensions.Fetch(MemoryReader, AddressGetter.Invoke());
	}
}
