/*
 * A MemoryAccessor over an inner one: raw reads and writes, the pointer size, the read-only state
 * and Reset go to Inner, so a subclass can change how values are laid out (PrimitiveMarshaller,
 * ByteOrderReverser) over any backend.
 */
using System;

namespace App.Controls;

public class RemoteMemoryWrapper<T> : MemoryAccessor where T : MemoryAccessor
{
	public T Inner { get; private set; }

	public void SetInner(T inner) => Inner = inner;

	public override bool ReadRaw(IntPtr address, ref byte buffer, int count) => Inner.ReadRaw(address, ref buffer, count);

	public override bool WriteRaw(IntPtr address, ref byte buffer, int count) => Inner.WriteRaw(address, ref buffer, count);

	public override int GetPointerSize() => Inner.GetPointerSize();

	public override bool TryAttach() => Inner?.TryAttach() ?? false;

	public override void Reset() => Inner?.Reset();
}
