/*
 * Reads and writes a property of one fixed object, found by name through
 * ReflectionExtensions.FindProperty on its runtime type. Construction fails with
 * MissingMemberException when the lookup returns null. ObjectPropertyAccessor is the untyped form.
 */
using System;
using System.Reflection;
using Resources;
using Utilities;

namespace App.Controls
{
	public class NamedPropertyAccessor<T> : IValueAccessor<T>
	{
		private readonly object instance;
		private readonly PropertyInfo property;

		public object GetInstance()
		{
			return instance;
		}

		public PropertyInfo GetProperty()
		{
			return property;
		}

		public NamedPropertyAccessor(object instance, string propertyName)
		{
			var property = ReflectionExtensions.FindProperty(instance.GetType(), propertyName, null);
			this.instance = instance;
			this.property = property ?? throw new MissingMemberException(string.Format(StringTable.GetString195(), instance,
				propertyName));
		}

		public T Read()
		{
			// The result is cast to T, so a mismatched value throws InvalidCastException.
			return (T)GetProperty().GetValue(GetInstance());
		}

		public void Write(T value)
		{
			GetProperty().SetValue(GetInstance(), value);
		}
	}

	public class ObjectPropertyAccessor : NamedPropertyAccessor<object>
	{
		public ObjectPropertyAccessor(object instance, string propertyName) : base(instance, propertyName)
		{
		}
	}
}
