/*
 * Entry that shows T as text in a TextBox, converting with Convert.ChangeType on read and with
 * ToString on write. The read-only state maps directly to the text box's ReadOnly flag.
 * SetCommitOnFocusLoss switches the entry from committing through buttons to committing on focus
 * loss: no buttons are added, and losing focus calls HandleCancel.
 */
using Annotations;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Controls
{
	/// <summary>
	/// Implements <see cref="T:App.Controls.ReadWriteBinding`1" /> for a <see cref="T:System.Windows.Forms.TextBox" />.
	/// </summary>
	/// <typeparam name="T">The type of the object that is being represented.</typeparam>
	/// <seealso cref="T:App.Controls.ReadWriteBinding`1" />
	public class TextBinding<T> : ReadWriteBinding<T>
	{
		public TextBox TextInput
		{
			get
			{
				return (TextBox)Control();
			}
		}

		public bool CommitsOnFocusLoss()
		{
			return commitOnFocusLoss;
		}

		public void SetCommitOnFocusLoss(bool value)
		{
			commitOnFocusLoss = value;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:App.Controls.TextBinding`1" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="tooltip">The tooltip.</param>
		public TextBinding(string name = null, string tooltip = null)
		{
			SetTexts(name, tooltip);
			SetControl(new TextBox
			{
				Margin = Padding.Empty,
				AutoSize = false,
				MinimumSize = DefaultSize
			});
			Control().KeyDown += OnKeyDown;
		}

		/// <inheritdoc />
		protected override void AddButtons(LayoutContainer menu, int minrows = 2)
		{
			// With commitOnFocusLoss set, no buttons are added at all.
			if (!CommitsOnFocusLoss())
			{
				base.AddButtons(menu, minrows);
			}
		}

		/// <inheritdoc />
		protected override void Arrange()
		{
			base.Arrange();
			if (CommitsOnFocusLoss())
			{
				// Without buttons, losing focus is what triggers HandleCancel for this entry.
				TextInput.LostFocus += HandleCancel;
			}
		}

		/// <inheritdoc />
		public override T ReadValue()
		{
			string text = TextInput.Text;
			if (string.IsNullOrWhiteSpace(text))
			{
				// Blank or whitespace-only text raises EmptyValueException carrying Caption().
				// GetValue and TryCancel treat that as having no value.
				throw new EmptyValueException(Caption());
			}
			// Other text is converted as it is. For example, "42" becomes 42 for int, while text
			// that does not parse throws.
			return (T)Convert.ChangeType(text, typeof(T));
		}

		/// <inheritdoc />
		public override void WriteValue(T value)
		{
			// A null value clears the text.
			TextInput.Text = value?.ToString();
		}

		/// <inheritdoc />
		public override bool ShowsButtons()
		{
			return TextInput.ReadOnly;
		}

		/// <inheritdoc />
		public override void SetReadOnly(bool readOnly)
		{
			TextInput.ReadOnly = readOnly;
		}

		public string GetLabel()
		{
			return Label;
		}

		public void SetLabel(string value)
		{
			// Label is stored and is also shown as the text box's tooltip.
			WinFormsExtensions.SetTooltip(TextInput, Label = value);
		}

		/// <summary>
		/// The minimum size of a <see cref="T:System.Windows.Forms.TextBox" /> that should be able to represent any
		/// <see cref="T:System.Type" />.
		/// </summary>
		public static readonly Size DefaultSize = WinFormsExtensions.ScaleSize(new Size(80, 15));

		/// <summary>
		/// Read through CommitsOnFocusLoss() and set through SetCommitOnFocusLoss(bool). It decides
		/// whether buttons or focus loss commit the value.
		/// </summary>
		private bool commitOnFocusLoss;

		public string Label;
	}
}
