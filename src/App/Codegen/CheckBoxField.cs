/*
 * Boolean entry shown as a CheckBox. With ApplyOnChange set, every user toggle is written to the
 * store at once through TryCancel and is reverted if that write fails. SuppressCheckedChanged keeps
 * programmatic changes from triggering the same write. With UseBorderTextLabel set, the check box
 * carries the caption itself and is added directly to the parent's layout.
 */
using Annotations;
using App.Controls;
using System;
using System.Windows.Forms;

namespace App.Codegen
{
	/// <summary>
	/// Implements <see cref="T:App.Controls.ReadWriteBinding`1" /> for a <see cref="T:System.Windows.Forms.CheckBox" />.
	/// </summary>
	/// <seealso cref="T:App.Controls.ReadWriteBinding`1" />
	public class CheckBoxField : ReadWriteBinding<bool>
	{
		public bool GetApplyOnChange()
		{
			return ApplyOnChange;
		}

		public bool GetUseCaption()
		{
			return UseBorderTextLabel;
		}

		public CheckBox GetCheckBox()
		{
			return (CheckBox)Control();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:App.Codegen.CheckBoxField" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="tooltip">The tooltip.</param>
		/// <param name="applyOnChange">Whether each toggle is written to the store at once.</param>
		public CheckBoxField(string name = null, string tooltip = null, bool applyOnChange = false, bool useBorderTextLabel = false)
		{
			SetTexts(name, tooltip);
			CheckBox checkBox = new CheckBox
			{
				Margin = Padding.Empty
			};
			checkBox.CheckedChanged += OnCheckedChanged;
			SetControl(checkBox);
			// UseBorderTextLabel always implies ApplyOnChange, so a captioned check box also commits
			// on every click.
			if (useBorderTextLabel)
			{
				applyOnChange = true;
			}
			ApplyOnChange = applyOnChange;
			UseBorderTextLabel = useBorderTextLabel;
		}

		private void OnCheckedChanged(object sender, EventArgs e)
		{
			// Only user changes made while ApplyOnChange is set are committed here. When TryCancel
			// returns false, the box is flipped back; for example, a click to checked whose write
			// fails leaves the box unchecked.
			if (GetApplyOnChange() && !SuppressCheckedChanged && !TryCancel())
			{
				// The flag stops the flip from re-entering this handler through CheckedChanged.
				SuppressCheckedChanged = true;
				CheckBox checkBox = GetCheckBox();
				checkBox.Checked = !checkBox.Checked;
				SuppressCheckedChanged = false;
			}
		}

		/// <inheritdoc />
		protected override void Build()
		{
			if (!GetUseCaption())
			{
				base.Build();
				return;
			}
			// Instead of using base.Build, the check box takes DefaultText() as its own text and
			// is placed left-aligned in the parent's layout.
			Arrange();
			GetCheckBox().Text = DefaultText();
			GetCheckBox().Margin = new Padding(5, 0, 5, 0);
			GetParent().GetContainer().AddControl(GetCheckBox(), 0, LabelAlignment.Left);
		}

		/// <inheritdoc />
		public override void Cancel()
		{
			// The base Cancel runs only while the box is checked.
			if (GetCheckBox().Checked)
			{
				base.Cancel();
			}
		}

		/// <inheritdoc />
		public override bool ReadValue()
		{
			return GetCheckBox().Checked;
		}

		/// <inheritdoc />
		public override void WriteValue(bool value)
		{
			// Setting Checked raises CheckedChanged. The flag keeps that event from writing
			// straight back to the store.
			SuppressCheckedChanged = true;
			GetCheckBox().Checked = value;
			SuppressCheckedChanged = false;
		}

		/// <inheritdoc />
		public override bool ShowsButtons()
		{
			// The read-only state is expressed by disabling the check box, so ShowsButtons() is
			// true exactly when the box is disabled.
			return !GetCheckBox().Enabled;
		}

		/// <inheritdoc />
		public override void SetReadOnly(bool value)
		{
			GetCheckBox().Enabled = !value;
		}

		private readonly bool ApplyOnChange;

		private readonly bool UseBorderTextLabel;

		private bool SuppressCheckedChanged;
	}
}
