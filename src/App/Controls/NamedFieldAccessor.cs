/*
 * Reads and writes a named field of one fixed object through reflection, casting reads to T;
 * ObjectFieldAccessor is the untyped form.
 */
using System;
using System.Reflection;
using Resources;

namespace App.Controls
{
	public class NamedFieldAccessor<T> : IValueAccessor<T>
	{
		private readonly object instance;
		private readonly string fieldName;
		private readonly FieldInfo field;

		public object GetInstance()
		{
			return instance;
		}

		public string GetFieldName()
		{
			return fieldName;
		}

		public FieldInfo GetField()
		{
			return field;
		}

		public NamedFieldAccessor(object instance, string fieldName)
		{
			// Type.GetField(string) finds only public fields, instance or static, so a non-public
			// field name throws MissingMemberException here.
			var field = instance.GetType().GetField(fieldName);
			this.instance = instance;
			this.fieldName = fieldName;
			this.field = field ?? throw new MissingMemberException(string.Format(StringTable.GetString200(), instance, fieldName));
		}

		public T Read()
		{
			// A value that is not a T throws InvalidCastException, and a null value throws when
			// T is a non-nullable value type.
			return (T)GetField().GetValue(GetInstance());
		}

		public void Write(T value)
		{
			GetField().SetValue(GetInstance(), value);
		}
	}

	public class ObjectFieldAccessor : NamedFieldAccessor<object>
	{
		public ObjectFieldAccessor(object instance, string fieldName) : base(instance, fieldName)
		{
		}
	}
}
