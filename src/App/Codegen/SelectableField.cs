/*
 * Base for combo-box entries whose choice list comes from subclasses. After the normal build, it
 * hooks key handling. When browsing is allowed and there are more than ten choices, it also
 * inserts a browse button right after the combo box, and that button opens a shared
 * ListSearchDialog. AllowBrowse is read by GetAllowBrowse() and set by SetAllowBrowse.
 * UsesBindingSource is read by GetUsesBindingSource() and set by SetUsesBindingSource.
 */
using Annotations;
using App.Bindings;
using App.Controls;
using Native;
using Resources;
using System;
using System.Windows.Forms;

namespace App.Codegen
{
	/// <summary>
	/// Implements <see cref="T:App.Controls.ReadWriteBinding`1" /> for a <see cref="T:System.Windows.Forms.ComboBox" />.
	/// </summary>
	/// <typeparam name="T">The type of the object that is being represented.</typeparam>
	/// <seealso cref="T:App.Controls.ReadWriteBinding`1" />
	public abstract class SelectableField<T> : ReadWriteBinding<T>
	{
		/// <summary>
		/// The choices to show up in the combo box.
		/// </summary>
		public abstract string[] Choices { get; set; }

		public ComboBox ComboBox
		{
			get
			{
				return (ComboBox)Control();
			}
		}

		public bool GetAllowBrowse()
		{
			return AllowBrowse;
		}

		public void SetAllowBrowse(bool value)
		{
			AllowBrowse = value;
		}

		public bool GetUsesBindingSource()
		{
			return UsesBindingSource;
		}

		public void SetUsesBindingSource(bool value)
		{
			UsesBindingSource = value;
		}

		public static ListSearchDialog GetBrowseDialog()
		{
			return BrowseDialog;
		}

		public static void SetBrowseDialog(ListSearchDialog value)
		{
			BrowseDialog = value;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:App.Codegen.SelectableField`1" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="tooltip">The tooltip.</param>
		public SelectableField(string name = null, string tooltip = null)
		{
			// Both options start true. AllowBrowse is read only in Build, so changing it after
			// Build adds or removes no button.
			AllowBrowse = true;
			UsesBindingSource = true;
			SetTexts(name, tooltip);
		}

		/// <inheritdoc />
		protected override void Build()
		{
			base.Build();
			Control().KeyDown += OnKeyDown;
			if (GetAllowBrowse())
			{
				// A null list compares as false. Only a list of 11 or more entries gets the
				// button; exactly 10 does not.
				if (Choices?.Length > 10)
				{
					// If the combo box is not found in the host layout, no button is added.
					int index = GetHost().IndexOfControl(Control());
					if (index != -1)
					{
						Button button = new Button
						{
							Text = StringTable.GetString30(),
							Margin = Padding.Empty,
							Size = WizardPage.ButtonSize
						};
						button.Click += OnBrowseClick;
						// The button is inserted at index + 1 so that it sits directly after the
						// combo box.
						GetHost().InsertControl(index + 1, button, 0, LabelAlignment.Right);
					}
				}
			}
		}

		/// <summary>
		/// Called when the browse <see cref="T:System.Windows.Forms.Button" /> is clicked.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
		private void OnBrowseClick(object sender, EventArgs e)
		{
			if (Choices != null)
			{
				// The dialog is created on first use and then reused. Because it is a static field
				// of a generic class, one dialog exists per closed type, so SelectableField<int>
				// and SelectableField<object> each get their own.
				if (GetBrowseDialog() == null)
				{
					SetBrowseDialog(new ListSearchDialog());
				}
				// The shared dialog takes this entry's own default text before it is shown for
				// this combo box.
				GetBrowseDialog().Text = DefaultText();
				GetBrowseDialog().ChooseItem(ComboBox, Choices);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [allow browse].
		/// </summary>
		/// <value>
		/// <c>true</c> if [allow browse]; otherwise, <c>false</c>.
		/// </value>
		private bool AllowBrowse;

		/// <summary>
		/// Gets or sets a value indicating whether [uses binding source].
		/// </summary>
		/// <value>
		/// <c>true</c> if [uses binding source]; otherwise, <c>false</c>.
		/// </value>
		private bool UsesBindingSource;

		/// <summary>
		/// Browse dialog.
		/// </summary>
		private static ListSearchDialog BrowseDialog;
	}
}
