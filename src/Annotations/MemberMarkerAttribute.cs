/*
 * Marker attribute with no data, allowed once on a class, struct, property or field, not
 * inherited.
 */
using System;

namespace Annotations
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	internal sealed class MemberMarkerAttribute : Attribute
	{
		public MemberMarkerAttribute()
		{
		}
	}
}
