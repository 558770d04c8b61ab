/*
 * Marks a NativeObject as not attached by overriding IsAttached to return false; everything else
 * is inherited from NativeObject.
 */
using System;
using App.Controls;
using Native;

namespace Mapping
{
	public class DetachedNativeObject : NativeObject
	{
		public DetachedNativeObject(IntPtr pointer = default) : base(pointer) {}

		public DetachedNativeObject(MemoryAccessor managedMemory, IntPtr pointer = default) : base(managedMemory, pointer) {}

		public override bool IsAttached()
		{
			return false;
		}
	}
}
