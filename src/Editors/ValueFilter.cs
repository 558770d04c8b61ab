/*
 * Ties a field to an enabled value and a disabled value: Resolve reports whether memory currently
 * holds the enabled value, and TryResolve writes one or the other.
 */
using Accessors;
using Mapping;
using Native;

namespace Editors;

public class ValueFilter<T> : TypedField<bool>, IFilter, IResolver<bool>, IDataContainer, IFieldMarker
{
	private readonly IResolver<T> field;

	private T value;

	private T disabledValue;

	/// <summary>
	/// When true, the next enable first reads the current memory value into DisabledValue, so that
	/// disabling later restores whatever was there.
	/// </summary>
	private bool pending;

	private bool inverted;

	public IResolver<T> GetField()
	{
		return field;
	}

	public T GetValue()
	{
		return value;
	}

	public void SetValue(T value)
	{
		this.value = value;
	}

	public T DisabledValue
	{
		get
		{
			return disabledValue;
		}
		set
		{
			disabledValue = value;
		}
	}

	public bool IsPending()
	{
		return pending;
	}

	public void SetPending(bool value)
	{
		pending = value;
	}

	public bool IsInverted()
	{
		return inverted;
	}

	public void SetInverted(bool value)
	{
		inverted = value;
	}

	public ValueFilter(IResolver<T> field, T value, T disable, string label = null)
	{
		this.field = field;
		SetValue(value);
		DisabledValue = disable;
		SetName(label ?? field.GetName());
	}

	public override bool Resolve(NativeObject instance)
	{
		if (GetValue() != null)
		{
			return GetValue().Equals(GetField().Resolve(instance));
		}
		return false;
	}

	public override bool TryResolve(NativeObject instance, bool enable)
	{
		// Inverted filters write only on enable; disabling writes nothing and returns false.
		if (IsInverted())
		{
			if (enable)
			{
				return GetField().TryResolve(instance, GetValue());
			}
			return false;
		}
		T target;
		if (enable)
		{
			if (IsPending())
			{
				this.DisabledValue = GetField().Resolve(instance);
				// Cleared so the original value is captured once and is not overwritten by the
				// enabled value on a second enable.
				SetPending(false);
			}
			target = GetValue();
		}
		else
		{
			target = DisabledValue;
		}
		// A null target, such as a missing disabled value, leaves memory untouched and reports
		// false.
		if (target != null)
		{
			return GetField().TryResolve(instance, target);
		}
		return false;
	}
}
