/*
 * Marker attribute with no data, allowed once on a constructor and not inherited.
 */
using System;

namespace Annotations
{
	[AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
	internal sealed class ConstructorMarkerAttribute : Attribute
	{
		public ConstructorMarkerAttribute()
		{
		}
	}
}
