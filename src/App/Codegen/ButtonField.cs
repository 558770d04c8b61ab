/*
 * Entry shown as a Button whose value is always true. A click calls TryCancel, which writes true
 * to the store unless ShowsButtons() blocks it. Applying changes nothing, because WriteValue
 * ignores its value.
 */
using Accessors;
using Annotations;
using App.Controls;
using System;
using System.Windows.Forms;

namespace App.Codegen
{
	/// <summary>
	/// Implements <see cref="T:App.Controls.ReadWriteBinding`1" /> for an <see cref="T:System.Windows.Forms.Button" />.
	/// </summary>
	/// <seealso cref="T:App.Controls.ReadWriteBinding`1" />
	public class ButtonField : ReadWriteBinding<bool>
	{
		public Button GetButton()
		{
			return (Button)Control();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:App.Codegen.ButtonField" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="tooltip">The tooltip.</param>
		public ButtonField(string name = null, string tooltip = null)
		{
			SetTexts(name, tooltip);
			Button button = new Button
			{
				Text = ErrorMessages.ExecuteText(),
				Margin = Padding.Empty
			};
			button.Click += OnButtonClick;
			SetControl(button);
		}

		private void OnButtonClick(object sender, EventArgs e)
		{
			TryCancel();
		}

		/// <inheritdoc />
		protected override void Build()
		{
			Arrange();
			// The button gets a row of its own, and that row is handed to SetHost.
			LayoutContainer row = AddRow(null, LabelAlignment.Left, false);
			row.AddControl(Control());
			SetHost(row);
		}

		/// <inheritdoc />
		public override bool ReadValue()
		{
			// Always true, so the bound store receives true on each click.
			return true;
		}

		/// <inheritdoc />
		public override void WriteValue(bool value)
		{
		}
	}
}
