/*
 * Extension methods that bind a value-type entry to native memory through a TypedOffsetAccessor,
 * built from a base-address getter, an element index and an optional chain of offsets, and then
 * refresh the entry.
 */
using App.Codegen;
using Mapping;
using Native;
using System;

namespace App.Controls
{
	public static class ViewExtensions
	{
		public static ValueBinding<T> BindPointer<T>(this ValueBinding<T> self, Func<IntPtr> getter, int index = 0, int[] offsets = null) where T : struct
		{
			self.Store = new TypedOffsetAccessor<T>(self.Accessor(), getter, index, offsets);
			self.Reset();
			return self;
		}

		public static ValueBinding<T> BindPointer<T>(this ValueBinding<T> self, IntPtr address, int index = 0, int[] offsets = null) where T : struct
		{
			// The fixed address is wrapped in a lambda so that both overloads share one path.
			return BindPointer(self, () => address, index, offsets);
		}
	}
}
