/*
 * Turns one element of an inline array field into a field of its own, at a fixed index or at the
 * index a delegate gives on each access.
 */
using System;
using Native;

namespace Mapping
{
	public static class FieldExtensions
	{
		public static IResolver<T> ToField<T>(IField<T> field, int index)
		{
			return new ElementField<T>(field, () => index);
		}

		public static IResolver<T> ToDynamicField<T>(IField<T> field, Func<int> index)
		{
			return new ElementField<T>(field, index);
		}

		private sealed class ElementField<T> : IResolver<T>
		{
			private readonly IField<T> field;
			private readonly Func<int> index;

			public ElementField(IField<T> field, Func<int> index)
			{
				this.field = field;
				this.index = index;
			}

			public string GetName() => field.GetName();

			public T Resolve(NativeObject instance) => field.GetElement(instance, index());

			public bool TryResolve(NativeObject instance, T value) => field.SetElement(instance, index(), value);
		}
	}
}
