/*
 * Turns one element of an inline array field into a field of its own, at a fixed index or at the
 * index a delegate gives on each access.
 */
using System;

namespace Mapping
{
	public static class FieldExtensions
	{
		public static IResolver<T> ToField<T>(IField<T> field, int index)
		{
			return new IndexedField<T>(field, index);
		}

		public static IResolver<T> ToDynamicField<T>(IField<T> field, Func<int> index)
		{
			return new DynamicField<T>(field, index);
		}
	}
}
