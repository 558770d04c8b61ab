/*
 * Reads and writes a property looked up on a given type, on an object fetched from a delegate at
 * each call rather than fixed at construction; DynamicPropertyAccessor is the untyped form.
 */
using System;
using System.Reflection;
using Accessors;
using Resources;
using Utilities;

namespace App.Controls
{
	public class TypedPropertyAccessor<T> : IValueAccessor<T>
	{
		private readonly Func<object> resolver;
		private readonly PropertyInfo property;

		public Func<object> GetInstanceGetter()
		{
			return resolver;
		}

		public PropertyInfo GetProperty()
		{
			return property;
		}

		public TypedPropertyAccessor(Type type, Func<object> resolver, string name)
		{
			// The lookup uses the type passed in, not the instance's runtime type, so every object
			// the delegate returns must be one that property accepts, or reflection throws.
			var property = ReflectionExtensions.FindProperty(type, name, null);
			this.resolver = resolver;
			this.property = property ?? throw new MissingMemberException(type.Name + StringTable.GetString201() + name);
		}

		public object GetInstance()
		{
			return GetInstanceGetter().Invoke() ?? throw new InvalidOperationException(ErrorMessages.NoInstance());
		}

		public T Read()
		{
			return (T)GetProperty().GetValue(GetInstance());
		}

		public void Write(T value)
		{
			GetProperty().SetValue(GetInstance(), value);
		}
	}

	public class DynamicPropertyAccessor : TypedPropertyAccessor<object>
	{
		public DynamicPropertyAccessor(Type type, Func<object> resolver, string name) : base(type, resolver, name)
		{
		}
	}
}
