/*
 * Reads and writes a bit field that is width bits wide and starts at bit shift inside the value at
 * the field's address; a write leaves the neighbouring bits unchanged.
 */
using System;
using Accessors;
using Native;

namespace App.Controls;

public class BitFieldAccessor<T> : ValueField<T> where T : struct, IConvertible
{
	private readonly int shift;

	private readonly int width;

	private readonly int byteCount;

	private readonly ulong mask;

	public int GetShift()
	{
		return shift;
	}

	public int GetWidth()
	{
		return width;
	}

	public int GetByteCount()
	{
		return byteCount;
	}

	public ulong GetMask()
	{
		return mask;
	}

	public BitFieldAccessor(int shift, int width, int offset = 0, int[] offsets = null, string label = null)
		: base(offset, offsets, label)
	{
		this.shift = shift;
		this.width = width;
		byteCount = BitUtility.IntegerBitsFor(shift + width) >> 3;
		// Sets the low width bits: width 3 gives 0b111 = 7.
		mask = (1UL << width) - 1;
	}

	public override T Resolve(NativeObject instance)
	{
		// Example: a stored value of 0xA5 with shift 4 and width 3 gives (0xA5 >> 4) & 7 = 2.
		return BitUtility.Cast<ulong, T>((instance.MemoryReader.ReadULong(ResolveAddress(instance), GetByteCount()) >> GetShift()) & GetMask());
	}

	public override bool TryResolve(NativeObject instance, T value)
	{
		IntPtr address = ResolveAddress(instance);
		// Clears the field's bits, then ORs in the new value masked to width. With shift 4 and
		// width 3, stored value 0xA5 and new value 5 give (0xA5 & ~0x70) | 0x50 = 0xD5.
		ulong bits = (instance.MemoryReader.ReadULong(address, GetByteCount()) & ~(GetMask() << GetShift())) | ((value.ToUInt64(null) & GetMask()) << GetShift());
		return instance.MemoryReader.WriteULong(address, bits, GetByteCount());
	}
}
