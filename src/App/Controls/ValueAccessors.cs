/*
 * The accessor contracts the value layer rests on: IValueAccessor (one read/write pair),
 * MemberAccessorBase (object accessors that declare only Value), the pointer report (IRecordSource,
 * IFieldTarget, IMemoryAccessor with ChainExtensions), the key-value store, the position source,
 * the pointer reader and the address text.
 */
using System;
using System.Numerics;
using Native;
using Utilities;

namespace App.Controls;

public interface IValueAccessor<T>
{
	T Read();
	void Write(T value);
}

/// <summary>Base of the object accessors: Read and Write go through the subclass's Value.</summary>
public abstract class MemberAccessorBase
{
	public abstract object Value { get; set; }

	public object Read() => Value;

	public void Write(object value) => Value = value;
}

/// <summary>Reports the address a value lives at and its base (see PointerPair).</summary>
public interface IRecordSource
{
	PointerPair Fetch();
}

/// <summary>A field that can tell the address it reads in a given structure.</summary>
public interface IFieldTarget
{
	IntPtr GetPointer(NativeObject instance);
}

/// <summary>A memory accessor that knows the base of the target's main module.</summary>
public interface IMemoryAccessor
{
	IntPtr ModuleHandle { get; }
}

public static class ChainExtensions
{
	/// <summary>The address relative to the main module's base, as a trainer notes it down.</summary>
	public static IntPtr RelativeToModule(IMemoryAccessor memory, IntPtr address) => (IntPtr)((long)address - (long)memory.ModuleHandle);

	/// <summary>The address offset bytes from address, behind the pointer path first when there is one.</summary>
	public static IntPtr ResolveField(MemoryAccessor memory, IntPtr address, int[] path, int offset)
		=> path == null ? address + offset : memory.ResolvePointerPath(address, path.AppendArray(new[] { offset }));

	/// <summary>The pointer report of an address: with its place relative to the main module when the memory knows that.</summary>
	public static PointerPair Fetch(MemoryAccessor memory, IntPtr address)
		=> new PointerPair(address, memory is IMemoryAccessor module ? RelativeToModule(module, address) : IntPtr.Zero);
}

public interface IKeyValueStore
{
	object GetValue(string key);
	void SetValue(string key, object value, bool notify = true);
}

/// <summary>A position that PositionController reads and moves.</summary>
public interface IPositioned
{
	Vector3 Position();
	void WriteValue(Vector3 value);
}

/// <summary>A field that gives its own address as the address of the object it wraps.</summary>
public interface IPointerReader
{
	IntPtr ResolveHandle(NativeObject instance);
}

public static class AddressFormatter
{
	public static string Format(IntPtr address) => ((long)address).ToString("X");
}
