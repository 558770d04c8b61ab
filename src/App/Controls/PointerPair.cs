/*
 * Holds two addresses, a pointer and a base address, both zero by default; as a mutable struct,
 * setters called on a copy leave the original unchanged.
 */
using System;

namespace App.Controls
{
	public struct PointerPair
	{
		private IntPtr pUnk;
		private IntPtr pBase;

		public PointerPair(IntPtr pStdIUnknown = default, IntPtr pIBase = default) : this()
		{
			SetAddress(pStdIUnknown);
			SetBaseAddress(pIBase);
		}

		public IntPtr GetAddress()
		{
			return pUnk;
		}

		public void SetAddress(IntPtr pStdIUnknown)
		{
			pUnk = pStdIUnknown;
		}

		public IntPtr GetBaseAddress()
		{
			return pBase;
		}

		public void SetBaseAddress(IntPtr pIBase)
		{
			pBase = pIBase;
		}
	}
}
