/*
 * Untyped hexadecimal text entry whose read value is always a boxed Int64.
 */
using System;

namespace App.Controls
{
	/// <summary>
	/// Implements <see cref="T:App.Controls.TextBinding`1" /> for hexadecimal text.
	/// </summary>
	/// <seealso cref="T:App.Controls.TextBinding`1" />
	public class HexObjectTextBinding : TextBinding<object>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:App.Controls.HexObjectTextBinding" /> class.
		/// </summary>
		public HexObjectTextBinding(string name = null, string tooltip = null) : base(name, tooltip)
		{
		}

		/// <inheritdoc />
		public override object ReadValue()
		{
			return Convert.ToInt64(TextInput.Text, 16);
		}

		/// <inheritdoc />
		public override void WriteValue(object value)
		{
			// The value must implement IConvertible. For example, 255 is shown as ff.
			TextInput.Text = Convert.ToString((value as IConvertible).ToInt64(null), 16);
		}
	}
}
