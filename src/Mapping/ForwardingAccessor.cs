/*
 * Projection accessor over an indexed collection; it forwards Length, SetLength and Offsets to that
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

	public IIndexedCollection<T> GetSource()
	{
		// The constructor accepts only an IIndexedCollection, so this cast never yields null.
		return base.GetSource() as IIndexedCollection<T>;
	}

	public int Length()
	{
		return GetSource().Length();
	}

	public void SetLength(int value)
	{
		GetSource().SetLength(value);
	}

	public int[] Offsets
	{
		get
		{
			return GetSource().Offsets;
		}
		set
		{
			GetSource().Offsets = value;
		}
	}

	public IntPtr GetPointer(NativeObject instance)
	{
		return ((IFieldTarget)GetSource()).GetPointer(instance);
	}
}
