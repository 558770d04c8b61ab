/*
 * Wraps the address a field resolves to as a T0 object, built by Factory when set or as a default
 * instance bound to that address and the parent's MemoryReader. Writing stores a given object's
 * address into the field. The address comes from ResolveAddress, which ResolveHandle also exposes.
 */
using System;
using Accessors;
using App.Controls;
using Editors;

namespace Native;

public class InstanceFactory<T0> : ScalarField<T0>, IPointerReader where T0 : NativeObject, new()
{
	private Func<IntPtr, MemoryAccessor, T0> factory;

	public InstanceFactory(int offset = 0, int[] offsets = null, string label = null)
		: base(offset, offsets, label)
	{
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
		IntPtr handle = ResolveAddress(instance);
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
			return WritePointer(instance, value.Address);
		}
		return false;
	}

	public IntPtr ResolveHandle(NativeObject instance)
	{
		return ResolveAddress(instance);
	}
}
