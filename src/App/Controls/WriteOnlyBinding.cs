/*
 * Base for entries that only push values into their control. Reading back always gives null and
 * cancelling always returns false. Applying copies the store's current value into the control
 * through the abstract WriteValue(T).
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
	public abstract class WriteOnlyBinding<T> : ValueBinding<T>
	{
		/// <inheritdoc />
		public override object GetValue()
		{
			return null;
		}

		/// <inheritdoc />
		public override void LoadValue(object value)
		{
			// Convert.ChangeType turns, for example, the string "12" into 12 when T is int. A
			// value it cannot convert throws.
			WriteValue((T)Convert.ChangeType(value, typeof(T)));
		}

		/// <summary>
		/// Sets the value of this entry.
		/// </summary>
		/// <param name="value">The value.</param>
		public abstract void WriteValue(T value);

		/// <inheritdoc />
		public override bool TryApply()
		{
			// Returns false when the IsReadable() check fails, when Store is null,
			// or when reading or writing throws. A thrown exception is logged.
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
			return false;
		}
	}
}
