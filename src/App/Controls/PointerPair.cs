/*
 * Holds two addresses, a pointer and a base address, both zero by default; as a mutable struct,
 * setters called on a copy leave the original unchanged.
 */
using System;

namespace App.Controls
{
	public struct PointerPair
	{
		private IntPtr address;
		private IntPtr baseAddress;

		public PointerPair(IntPtr address = default, IntPtr baseAddress = default) : this()
		{
			SetAddress(address);
			SetBaseAddress(baseAddress);
		}

		public IntPtr GetAddress()
		{
			return address;
		}

		public void SetAddress(IntPtr address)
		{
			this.address = address;
		}

		public IntPtr GetBaseAddress()
		{
			return baseAddress;
		}

		public void SetBaseAddress(IntPtr baseAddress)
		{
			this.baseAddress = baseAddress;
		}
	}
}
