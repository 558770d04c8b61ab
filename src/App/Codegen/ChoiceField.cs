/*
 * Drop-down list entry whose value is the selected index converted to T. The choice strings are
 * bound as the combo box's data source, and they are wrapped in a BindingSource when
 * GetUsesBindingSource() is true.
 */
using System;
using System.Windows.Forms;

namespace App.Codegen
{
	/// <summary>
	/// Implements <see cref="T:App.Codegen.SelectableField`1" /> as a drop-down list whose value is the selected index.
	/// </summary>
	/// <seealso cref="T:App.Codegen.SelectableField`1" />
	public class ChoiceField<T> : SelectableField<T>
	{
		/// <inheritdoc />
		public override string[] Choices
		{
			get
			{
				return ChoiceList;
			}
			set
			{
				ChoiceList = value;
				ComboBox comboBox = ComboBox;
				// The null check covers a setter call made while no combo box is installed.
				if (comboBox != null)
				{
					// The wrap mode is read at assignment time. Changing SetUsesBindingSource later
					// takes effect only when Choices is assigned again, and choices passed to the
					// constructor are always wrapped because the base constructor sets the flag to
					// true.
					comboBox.DataSource = GetUsesBindingSource() ? new BindingSource
					{
						DataSource = value
					} : (object)value;
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:App.Codegen.ChoiceField`1" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="tooltip">The tooltip.</param>
		/// <param name="choices">The choices.</param>
		public ChoiceField(string name = null, string tooltip = null, string[] choices = null) : base(name, tooltip)
		{
			// DropDownList prevents free typing, so the value is always a listed index, or -1 when
			// nothing is selected.
			SetControl(new ComboBox
			{
				Margin = Padding.Empty,
				DropDownStyle = ComboBoxStyle.DropDownList
			});
			if (choices != null)
			{
				Choices = choices;
			}
		}

		/// <inheritdoc />
		public override T ReadValue()
		{
			// With nothing selected, SelectedIndex is -1, and it converts as -1.
			return (T)Convert.ChangeType(ComboBox.SelectedIndex, typeof(T));
		}

		/// <inheritdoc />
		public override void WriteValue(T value)
		{
			// For example, 2 with choices a, b and c selects c. The value must implement
			// IConvertible, and an index outside the list throws from the combo box.
			ComboBox.SelectedIndex = ((IConvertible)value).ToInt32(null);
		}

		/// <summary>
		/// Gets or sets the choices.
		/// </summary>
		/// <value>
		/// The choices.
		/// </value>
		private string[] ChoiceList;
	}
}
