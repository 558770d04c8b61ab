/*
 * Field whose reads and writes come from delegates. Both Getter and Setter must be assigned before
 * use, because each call invokes its delegate directly.
 */
using System;
using Mapping;
using Native;

namespace App.Controls;

public class DelegateAccessor<T0> : TypedField<T0>
{
	private Func<NativeObject, T0> getter;

	private Func<NativeObject, T0, bool> setter;

	public Func<NativeObject, T0> Getter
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

	public Func<NativeObject, T0, bool> Setter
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

	public override T0 Resolve(NativeObject instance)
	{
		return Getter(instance);
	}

	public override bool TryResolve(NativeObject instance, T0 value)
	{
		return Setter(instance, value);
	}
}
