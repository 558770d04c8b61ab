/*
 * Vector field fixed at offset zero, with no pointer path or label.
 */
using System.Numerics;
using Accessors;
using Native;

namespace App.Controls;

public class VectorAccessor<T> : ValueField<Vector<T>> where T : struct
{
	public VectorAccessor()
		: base(0, null, null)
	{
	}
}
