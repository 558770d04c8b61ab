/*
 * Projection accessor over an indexed collection; it forwards Length, Capacity and Offsets to that
 * source, so resizing or retargeting goes through to the wrapped field.
 */
using System;
using Accessors;
using App.Controls;
using Native;

namespace Mapping;

public class ForwardingAccessor<T> : ProjectionAccessor<T>, IIndexedCollection<T>, IResolver<T>, IDataContainer, IFieldMarker, IFieldTarget
{
	public ForwardingAccessor(IIndexedCollection<T> source, Func<T, T> projection, Func<T, T> preset = null)
		: base(source, projection, preset)
	{
	}

	public IIndexedCollection<T> GetTag()
	{
		// The constructor accepts only an IIndexedCollection, so this cast never yields null.
		return base.GetSource() as IIndexedCollection<T>;
	}

	public int Length()
	{
		return GetTag().Length();
	}

	public void Capacity(int value)
	{
		GetTag().Capacity(value);
	}

	public int[] Offsets
	{
		get
		{
			return GetTag().Offsets;
		}
		set
		{
			GetTag().Offsets = value;
		}
	}

	public IntPtr GetPointer(NativeObject instance)
	{
		return ((IFieldTarget)GetTag()).GetPointer(instance);
	}
}
