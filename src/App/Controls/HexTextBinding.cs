/*
 * Text entry that shows integral values in hexadecimal, converting through Int64 in both
 * directions.
 */
using System;

namespace App.Controls
{
	/// <summary>
	/// Implements <see cref="T:App.Controls.TextBinding`1" /> for hexadecimal text.
	/// </summary>
	/// <typeparam name="T">The type of the object that is being represented.</typeparam>
	/// <seealso cref="T:App.Controls.TextBinding`1" />
	public class HexTextBinding<T> : TextBinding<T> where T : IConvertible
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:App.Controls.HexTextBinding`1" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="tooltip">The tooltip.</param>
		public HexTextBinding(string name = null, string tooltip = null) : base(name, tooltip)
		{
		}

		/// <inheritdoc />
		public override T ReadValue()
		{
			// The text is parsed as base 16, so "ff" reads as 255. The result must fit T or
			// ChangeType throws. Blank text is not turned into EmptyValueException here.
			return (T)Convert.ChangeType(Convert.ToInt64(TextInput.Text, 16), typeof(T));
		}

		/// <inheritdoc />
		public override void WriteValue(T value)
		{
			// Negative values appear in two's complement. For example, -1 shows as
			// ffffffffffffffff and parses back to -1.
			TextInput.Text = Convert.ToString(value.ToInt64(null), 16);
		}
	}
}
