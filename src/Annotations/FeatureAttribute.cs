/*
 * Repeatable attribute for any target that names a feature; the name is fixed at construction,
 * while the optional flag can still be set afterwards.
 */
using System;

namespace Annotations
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
	internal sealed class FeatureAttribute : Attribute
	{
		public FeatureAttribute(string featureName)
		{
			this.featureName = featureName;
		}

		public bool IsOptional
		{
			get
			{
				return this.isOptional;
			}
			set
			{
				this.isOptional = value;
			}
		}

		public string GetName()
		{
			return this.featureName;
		}

		/// <summary>
		/// Ready-made feature names to pass to the constructor.
		/// </summary>
		public const string RefStructsFeature = "RefStructs";

		public const string RequiredMembersFeature = "RequiredMembers";

		private readonly string featureName;

		private bool isOptional;
	}
}
