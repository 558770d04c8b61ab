/*
 * The field model: a field reads a value out of a NativeObject (Resolve) and writes one into it
 * (TryResolve). TypedField is the base of computed fields (projections, filters, linked objects);
 * OffsetFieldBase locates a field by an offset behind a pointer path; IField and its views give one
 * element of an inline array as a field.
 */
using System;
using Accessors;
using App.Controls;
using Native;

namespace Mapping;

public interface IResolver<T>
{
	string GetName();
	T Resolve(NativeObject instance);
	bool TryResolve(NativeObject instance, T value);
}

/// <summary>A field with a stride (Length, SetLength) and a pointer path (Offsets).</summary>
public interface IIndexedCollection<T> : IResolver<T>
{
	int Length();
	void SetLength(int value);
	int[] Offsets { get; set; }
}

/// <summary>Marks the static field objects NativeObject.GetFields collects.</summary>
public interface IFieldMarker
{
}

/// <summary>An on/off patch; FilterExtensions reads and sets it through its IResolver&lt;bool&gt; side.</summary>
public interface IFilter
{
}

public abstract class TypedField<T> : IResolver<T>, IDataContainer, IFieldMarker
{
	private string name;

	public string GetName() => name;

	public void SetName(string value) => name = value;

	public abstract T Resolve(NativeObject instance);

	public abstract bool TryResolve(NativeObject instance, T value);

	object IDataContainer.Read(NativeObject instance) => Resolve(instance);

	bool IDataContainer.Write(NativeObject instance, object value) => TryResolve(instance, (T)value);
}

/// <summary>
/// A field at an offset in its structure; with a Path, the path's pointers are followed first
/// (MemoryAccessor.ResolvePointerPath over Path then the offset), so Path {0x10} and offset 4 read
/// 4 bytes into what the pointer at +0x10 points to.
/// </summary>
public abstract class OffsetFieldBase : IFieldTarget
{
	private readonly int offset;
	private string name;

	protected OffsetFieldBase(int offset, int[] offsets, string label)
	{
		this.offset = offset;
		Path = offsets;
		name = label;
	}

	public int[] Path { get; set; }

	public int GetOffset() => offset;

	public string GetName() => name;

	public void SetName(string value) => name = value;

	public IntPtr ResolveAddress(NativeObject instance)
	{
		return ChainExtensions.ResolveField(instance.MemoryReader, instance.Address, Path, offset);
	}

	public IntPtr GetPointer(NativeObject instance) => ResolveAddress(instance);
}

/// <summary>An inline array field, read element by element.</summary>
public interface IField<T>
{
	string GetName();
	T GetElement(NativeObject instance, int index);
	bool SetElement(NativeObject instance, int index, T value);
}

/// <summary>Gives views of single elements of an array field.</summary>
public interface IAddressResolver
{
	IDataContainer CreateElementView(int index);
	IDataContainer CreateView(Func<int> index);
}

/// <summary>The element of an array field at the index a delegate gives on each access.</summary>
public class DynamicField<T> : IDataContainer, IResolver<T>
{
	private readonly IField<T> source;
	private readonly Func<int> index;

	public DynamicField(IField<T> source, Func<int> index)
	{
		this.source = source;
		this.index = index;
	}

	public string GetName() => source.GetName();

	public object Read(NativeObject instance) => source.GetElement(instance, index());

	public bool Write(NativeObject instance, object value) => source.SetElement(instance, index(), (T)value);

	public T Resolve(NativeObject instance) => source.GetElement(instance, index());

	public bool TryResolve(NativeObject instance, T value) => source.SetElement(instance, index(), value);
}

/// <summary>The element of an array field at a fixed index.</summary>
public class IndexedField<T> : DynamicField<T>
{
	public IndexedField(IField<T> source, int index) : base(source, () => index)
	{
	}
}
