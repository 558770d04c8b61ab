/*
 * Reads and writes a three-component float vector at an offset and an optional pointer path.
 */
using System.Numerics;
using Accessors;
using Native;

namespace App.Controls;

public class Vector3Accessor : ValueField<Vector3>
{
	public Vector3Accessor(int offset = 0, int[] offsets = null, string label = null)
		: base(offset, offsets, label)
	{
	}
}
