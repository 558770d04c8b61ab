/*
 * Builds a value filter over a plain struct field located by offset and pointer path, with the
 * given enable and disable values.
 */
using Accessors;
using Editors;

namespace App.Controls;

public class StructValueFilter<T> : ValueFilter<T> where T : struct
{
	public StructValueFilter(T enable, T disable, int offset = 0, int[] offsets = null, string label = null)
		: base(new ValueField<T>(offset, offsets, label), enable, disable, label)
	{
	}
}
