/*
 * Same drop-down field as the generic version, but over ObjectEntry items whose values can be of
 * any type. Assigning Items also records the runtime type of the first entry's value. LoadValue
 * converts incoming values to that type before selecting, so a boxed int can still select an entry
 * whose values are longs.
 */
#pragma warning disable 1591

using System;
using System.Windows.Forms;
using Native;

namespace App.Codegen
{
	public class BoundObjectComboBox : SelectableField<object>
	{
		private Mapping.ObjectEntry[] items;
		private System.Type elementType;
		private string[] choices = null;

		public System.Type ElementType()
		{
			return elementType;
		}

		private void SetElementType(System.Type type)
		{
			elementType = type;
		}

		public override string[] Choices { get => choices; set => choices = value; }

		public BoundObjectComboBox(string name = null,
			string desc = null,
			Mapping.ObjectEntry[] dataSource = null,
			bool subtitles = false)
			: base(name, desc)
		{
			if (subtitles)
				SetControl(new Annotations.SubtitleComboBox() {
					Margin = Padding.Empty,
					DropDownStyle = ComboBoxStyle.DropDownList
				});
			else
				SetControl(new ComboBox() {
					Margin = Padding.Empty,
					DropDownStyle = ComboBoxStyle.DropDownList
				});
			Items = dataSource;
		}
		
		public Mapping.ObjectEntry[] Items
		{
			get => items;
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(Resources.StringTable.GetString0());
				}

				items = value;
				if (items.Length > 0)
				{
					// Only the first entry sets the element type. A null first entry or value
					// makes it null, and an empty array keeps the previously recorded type.
					SetElementType(items[0]?.GetValue()?.GetType());
				}

				object source;
				if (!GetUsesBindingSource())
				{
					source = value;
				}
				else
				{
					source = new BindingSource() {
						DataSource = value
					};
				}
				base.ComboBox.DataSource = source;
				string[] strings = ComboDefaults.ItemTextCache.Lookup(value) as string[];
				if (strings == null)
				{
					strings = new string[value.Length];
					for (int i = 0; i < strings.Length; i++)
					{
						strings[i] = value[i].Description;
					}

					ComboDefaults.ItemTextCache.Set(value, strings);
				}

				Choices = strings;
			}
		}

		protected override void Build()
		{
			base.Build();

			ComboBox combo = base.ComboBox;
			// The value member name differs from the generic combo's; the display and subtitle
			// names are the same.
			combo.ValueMember = Resources.StringTable.GetString209();
			combo.DisplayMember = Resources.StringTable.GetString24();
			if (combo is Annotations.SubtitleComboBox cs)
			{
				cs.SubtitleMember = Resources.StringTable.GetString208();
			}
		}

		/// <summary>
		/// Returns the bound value as stored, without converting it to any type.
		/// </summary>
		public override object ReadValue()
		{
			return base.ComboBox.SelectedValue;
		}

		public override void WriteValue(object obj)
		{
			// SelectedValue refuses null, so null clears the selection through the index. The bound
			// list moves the first -1 back to its first entry; the second clears it.
			if (obj == null)
			{
				base.ComboBox.SelectedIndex = -1;
				base.ComboBox.SelectedIndex = -1;
				return;
			}
			// Conversion runs only when an element type is known and the value's type differs. For
			// example, int 5 against long entries becomes 5L, since a boxed int never equals a
			// boxed long.
			if (obj?.GetType() != ElementType() && ElementType() != null)
			{
				obj = Convert.ChangeType(obj, ElementType());
			}
			base.ComboBox.SelectedValue = obj;
		}
	}
}
