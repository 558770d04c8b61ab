/*
 * Base for entries whose control both shows and edits a value, with ReadValue and WriteValue
 * converting between the control and T. TryApply copies the store's value into the control, and
 * TryCancel copies the control's value into the store. ApplyNumber either adds to the shown number
 * or replaces it.
 */
using Mapping;
using Utilities;
using System;

namespace App.Controls
{
	/// <summary>
	/// Defines an entry that can be displayed in a page; namely, a headed option.
	/// </summary>
	/// <typeparam name="T">The type of objects this entry is bound to.</typeparam>
	/// <seealso cref="T:Mapping.ValueBinding`1" />
	public abstract class ReadWriteBinding<T> : ValueBinding<T>
	{
		/// <inheritdoc />
		public override object GetValue()
		{
			try
			{
				// EmptyValueException marks a blank control, which reads as null instead of
				// failing. Other exceptions propagate to the caller.
				return ReadValue();
			}
			catch (EmptyValueException)
			{
				return null;
			}
		}

		/// <inheritdoc />
		public override void LoadValue(object value)
		{
			WriteValue((T)Convert.ChangeType(value, typeof(T)));
		}

		/// <summary>
		/// Gets the value of this entry.
		/// </summary>
		/// <returns>The value.</returns>
		public abstract T ReadValue();

		/// <summary>
		/// Sets the value of this entry.
		/// </summary>
		/// <param name="value">The value.</param>
		public abstract void WriteValue(T value);

		/// <inheritdoc />
		public override bool TryApply()
		{
			bool result;
			if (!IsReadable())
			{
				result = false;
			}
			else
			{
				try
				{
					if (Store != null)
					{
						// The store is read first and its value is shown in the control. A null
						// Store skips this and returns false.
						WriteValue(Store.Read());
						return true;
					}
				}
				catch (Exception ex)
				{
					ConsoleLog.Error(ex);
				}
				result = false;
			}
			return result;
		}

		/// <inheritdoc />
		public override bool TryCancel()
		{
			// A control whose ShowsButtons() is true, such as a read-only text box, never writes
			// back to the store.
			bool result;
			if (ShowsButtons())
			{
				result = false;
			}
			else
			{
				try
				{
					if (Store != null)
					{
						T value = ReadValue();
						// A null read value is never written, so a reference-typed T cannot clear
						// the bound value through this path.
						if (value != null)
						{
							Store.Write(value);
							return true;
						}
					}
				}
				catch (EmptyValueException)
				{
				}
				catch (Exception ex)
				{
					ConsoleLog.Error(ex);
				}
				result = false;
			}
			return result;
		}

		public override void ApplyNumber(int value, bool isAdd)
		{
			if (isAdd)
			{
				// With isAdd, the shown value is widened to Int64 before the addition. For
				// example, 5 shown plus value 3 writes 8. The sum is converted back to T, which
				// throws if it does not fit.
				WriteValue((T)Convert.ChangeType(Convert.ToInt64(ReadValue()) + value, typeof(T)));
			}
			else
			{
				WriteValue((T)Convert.ChangeType(value, typeof(T)));
			}
		}
	}
}
