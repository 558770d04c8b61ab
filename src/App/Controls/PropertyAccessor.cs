/*
 * Reads and writes a property of the object itself, found by name through reflection, rather than
 * reading memory.
 */
using System;
using Mapping;
using Native;
using Resources;

namespace App.Controls;

public class PropertyAccessor<T> : TypedField<T>
{
	private string propertyName;

	public string GetPropertyName()
	{
		return propertyName;
	}

	public void SetPropertyName(string value)
	{
		propertyName = value;
	}

	public System.Reflection.PropertyInfo ResolveProperty(NativeObject instance)
	{
		// An unset name throws NullReferenceException, and a name the runtime type lacks throws
		// MissingMemberException, so failures surface as exceptions.
		if (GetPropertyName() == null)
		{
			throw new NullReferenceException(StringTable.GetString194());
		}
		System.Reflection.PropertyInfo property = instance.GetType().GetProperty(GetPropertyName());
		if (property == null)
		{
			throw new MissingMemberException(string.Format(StringTable.GetString195(), instance, GetPropertyName()));
		}
		return property;
	}

	public override T Resolve(NativeObject instance)
	{
		return (T)ResolveProperty(instance).GetValue(instance);
	}

	public override bool TryResolve(NativeObject instance, T value)
	{
		// Always reports true; a value of the wrong type makes SetValue throw instead.
		ResolveProperty(instance).SetValue(instance, value);
		return true;
	}
}
