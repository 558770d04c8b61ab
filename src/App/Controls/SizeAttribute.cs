/*
 * Attaches a fixed byte count to a class, which NativeObject reads through reflection to size its
 * reads, writes and pointer steps.
 */
using System;

namespace App.Controls
{
	/// <summary>
	/// This attribute informs users of this library of the number of bytes that an instance of a class occupies.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class SizeAttribute : Attribute
	{
		private readonly int size;

		public SizeAttribute(int size)
		{
			this.size = size;
		}

		public int Size()
		{
			return size;
		}
	}
}
