/*
 * Base for entries backed by an abstract Value property instead of an accessor. ReadControl()
 * reads the control and WriteControl writes it. TryApply copies Value into the control, and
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

		public abstract T0 ReadControl();

		public override object GetValue()
		{
			object result;
			try
			{
				// EmptyValueException means blank input, which yields null.
				result = ReadControl();
			}
			catch (EmptyValueException)
			{
				result = null;
			}
			return result;
		}

		public override void LoadValue(object value)
		{
			WriteControl((T0)Convert.ChangeType(value, typeof(T0)));
		}

		public abstract void WriteControl(T0 value);

		public override bool TryApply()
		{
			bool notReadable = !IsReadable();
			bool result;
			if (notReadable)
			{
				result = false;
			}
			else
			{
				try
				{
					// No null check is made on Value. Any failure, including one thrown by the
					// Value getter, is logged and reported as false.
					WriteControl(Value);
					result = true;
				}
				catch (Exception exception)
				{
					ConsoleLog.Error(exception);
					result = false;
				}
			}
			return result;
		}

		public override bool TryCancel()
		{
			// Entries whose ShowsButtons() is true never write back to Value.
			bool readOnly = ShowsButtons();
			bool result;
			if (readOnly)
			{
				result = false;
			}
			else
			{
				try
				{
					T0 read = ReadControl();
					if (read != null)
					{
						Value = read;
						result = true;
						return result;
					}
				}
				catch (EmptyValueException)
				{
				}
				catch (Exception exception)
				{
					ConsoleLog.Error(exception);
				}
				result = false;
			}
			return result;
		}
	}
}
