/*
 * Base for entries backed by an abstract Value property instead of an accessor. CurrentHost()
 * reads the control and SetOptional writes it. TryApply copies Value into the control, and
 * TryCancel copies a non-null control value back into Value.
 */
using App.Controls;
using Native;
using Utilities;
using System;

namespace App.Bindings
{
	public abstract class PropertyValue<T0> : WizardPage
	{
		public abstract T0 Value { get; set; }

		public new abstract T0 CurrentHost();

		public override object GetValue()
		{
			object result;
			try
			{
				// EmptyValueException means blank input, which yields null.
				result = CurrentHost();
			}
			catch (EmptyValueException)
			{
				result = null;
			}
			return result;
		}

		public override void LoadValue(object value)
		{
			SetOptional((T0)Convert.ChangeType(value, typeof(T0)));
		}

		public abstract void SetOptional(T0 value);

		public override bool TryApply()
		{
			bool result = !IsReadable();
			bool result2;
			if (result)
			{
				result2 = false;
			}
			else
			{
				try
				{
					// No null check is made on Value. Any failure, including one thrown by the
					// Value getter, is logged and reported as false.
					SetOptional(Value);
					result2 = true;
				}
				catch (Exception value)
				{
					ConsoleLog.Error(value);
					result2 = false;
				}
			}
			return result2;
		}

		public override bool TryCancel()
		{
			// Entries whose ShowsButtons() is true never write back to Value.
			bool result = ShowsButtons();
			bool result2;
			if (result)
			{
				result2 = false;
			}
			else
			{
				try
				{
					T0 t = CurrentHost();
					bool flag = t != null;
					if (flag)
					{
						Value = t;
						result2 = true;
						return result2;
					}
				}
				catch (EmptyValueException)
				{
				}
				catch (Exception value)
				{
					ConsoleLog.Error(value);
				}
				result2 = false;
			}
			return result2;
		}
	}
}
