/*
 * Entry that shows T in a NumericUpDown whose range spans Int32. It reads the control's decimal
 * Value and converts it to T, and the control's ReadOnly flag serves as the read-only state.
 */
using System;
using System.Windows.Forms;

namespace App.Controls
{
	/// <summary>
	/// Implements <see cref="T:App.Controls.ReadWriteBinding`1" /> for a <see cref="T:System.Windows.Forms.NumericUpDown" />.
	/// </summary>
	/// <typeparam name="T">The type of the object that is being represented.</typeparam>
	/// <seealso cref="T:App.Controls.ReadWriteBinding`1" />
	public class NumericBinding<T> : ReadWriteBinding<T>
	{
		public NumericUpDown NumericInput
		{
			get
			{
				return (NumericUpDown)Control();
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:App.Controls.NumericBinding`1" /> class.
		/// </summary>
		/// <param name="name">The name if set.</param>
		/// <param name="tooltip">The tooltip if set.</param>
		public NumericBinding(string name = null, string tooltip = null)
		{
			SetTexts(name, tooltip);
			// AutoSize is turned off, and the range is widened to the full Int32 span so that any
			// int can be shown.
			SetControl(new NumericUpDown
			{
				AutoSize = false,
				Margin = Padding.Empty,
				Minimum = int.MinValue,
				Maximum = int.MaxValue
			});
			Control().KeyDown += OnKeyDown;
		}

		/// <inheritdoc />
		public override T ReadValue()
		{
			// The decimal is converted to T. For example, 300 throws OverflowException when T is
			// byte.
			return (T)Convert.ChangeType(NumericInput.Value, typeof(T));
		}

		/// <inheritdoc />
		public override void WriteValue(T value)
		{
			// The value is written as text rather than through Value. A null value gives null
			// text.
			NumericInput.Text = value?.ToString();
		}

		/// <inheritdoc />
		public override bool ShowsButtons()
		{
			return NumericInput.ReadOnly;
		}

		/// <inheritdoc />
		public override void SetReadOnly(bool readOnly)
		{
			NumericInput.ReadOnly = readOnly;
			// ReadOnly only stops typing; the spin buttons and arrow keys still step the value,
			// so a locked box is disabled as well.
			NumericInput.Enabled = !readOnly;
		}
	}
}
