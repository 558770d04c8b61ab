/*
 * Follows a pointer path to a linked object in the target memory and wraps its address as a T0,
 * built by Factory when set or as a default instance otherwise. Writing stores another object's
 * address back through the same path. Length, SetLength and Offsets all delegate to the one
 * PointerField, so changing Offsets retargets every later Create.
 */
using System;
using Accessors;
using App.Controls;
using Native;

namespace Mapping;

public class EntityStore<T0> : TypedField<T0>, IIndexedCollection<T0>, IResolver<T0>, IDataContainer, IFieldMarker where T0 : NativeObject, new()
{
	private readonly PointerField pointerField;

	private Func<IntPtr, MemoryAccessor, T0> factory;

	public PointerField GetPointerField()
	{
		return pointerField;
	}

	public EntityStore(int offset = 0, int[] offsets = null, string label = null)
	{
		pointerField = new PointerField(offset, offsets, label, 0);
		SetName(label);
	}

	public int Length()
	{
		return GetPointerField().Length();
	}

	public void SetLength(int value)
	{
		GetPointerField().SetLength(value);
	}

	public int[] Offsets
	{
		get
		{
			return GetPointerField().Path;
		}
		set
		{
			GetPointerField().Path = value;
		}
	}

	public Func<IntPtr, MemoryAccessor, T0> Factory
	{
		get
		{
			return factory;
		}
		set
		{
			factory = value;
		}
	}

	public T0 Create(NativeObject instance)
	{
		// The handle is resolved once, before any factory runs; the default instance's
		// AddressGetter returns this fixed value and shares the parent's MemoryReader.
		IntPtr handle = GetPointerField().Resolve(instance);
		return Factory?.Invoke(handle, instance.MemoryReader) ?? new T0
		{
			AddressGetter = () => handle,
			MemoryReader = instance.MemoryReader
		};
	}

	public override T0 Resolve(NativeObject instance)
	{
		return Create(instance);
	}

	public override bool TryResolve(NativeObject instance, T0 value)
	{
		if (value != null)
		{
			return GetPointerField().Write(instance, value.Address);
		}
		return false;
	}
}
