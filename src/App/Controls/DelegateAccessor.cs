/*
 * Field whose reads and writes come from delegates. Both Getter and Setter must be assigned before
 * use, because each call invokes its delegate directly.
 */
using System;
using Mapping;
using Native;

namespace App.Controls;

public class DelegateAccessor<T> : TypedField<T>
{
	private Func<NativeObject, T> getter;

	private Func<NativeObject, T, bool> setter;

	public Func<NativeObject, T> Getter
	{
		get
		{
			return getter;
		}
		set
		{
			getter = value;
		}
	}

	public Func<NativeObject, T, bool> Setter
	{
		get
		{
			return setter;
		}
		set
		{
			setter = value;
		}
	}

	public override T Resolve(NativeObject instance)
	{
		return Getter(instance);
	}

	public override bool TryResolve(NativeObject instance, T value)
	{
		return Setter(instance, value);
	}
}
