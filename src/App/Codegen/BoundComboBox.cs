/*
 * Drop-down field whose entries come from an array of FlagItem<T0>. The constructor creates a
 * plain or subtitle ComboBox, locked to DropDownList, and then assigns Items. That assignment
 * binds the array and builds the Choices text array. Build then sets the value, display and
 * subtitle member names. ReadValue and LoadValue move the selected value out and in as T0.
 */
#pragma warning disable 1591

using System;
using System.Windows.Forms;
using Accessors;
using Native;

namespace App.Codegen
{
	public class BoundComboBox<T0> : SelectableField<T0>
	{
		private Mapping.FlagItem<T0>[] items;
		private string[] choices;
		public override string[] Choices { get => choices; set => choices = value; }

		public BoundComboBox(string name = null,
			string desc = null,
			Mapping.FlagItem<T0>[] dataSource = null,
			bool subtitles = false)
			: base(name, desc)
		{
			// subtitles picks the SubtitleComboBox variant; both variants get zero margin and a
			// list-only style, so the user can only pick an existing entry.
			if (subtitles)
			{
				SetControl(new Annotations.SubtitleComboBox() {
					Margin = Padding.Empty,
					DropDownStyle = ComboBoxStyle.DropDownList
				});
			}
			else
			{
				SetControl(new ComboBox() {
					Margin = Padding.Empty,
					DropDownStyle = ComboBoxStyle.DropDownList
				});
			}
			// Assigning through the property rather than the field runs the binding and text
			// caching; the default null dataSource throws ArgumentNullException here.
			Items = dataSource;
		}

		public Mapping.FlagItem<T0>[] Items
		{
			get => items;
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(Resources.StringTable.GetString0());
				}

				items = value;
				object source;
				// When GetUsesBindingSource() is true the array is wrapped in a BindingSource;
				// otherwise it is bound directly.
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
				// The cache is queried with the array as key; on a miss, one GetText() per entry
				// fills it, so a 3-item array yields a 3-string Choices.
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
			combo.ValueMember = Resources.StringTable.GetString25();
			combo.DisplayMember = Resources.StringTable.GetString24();
			if (combo is Annotations.SubtitleComboBox cs)
			{
				cs.SubtitleMember = Resources.StringTable.GetString208();
			}
		}

		public override T0 ReadValue()
		{
			// Unboxing cast: for a value-type T0 it throws when SelectedValue is null, and it
			// throws when the bound value is of another type.
			return (T0) base.ComboBox.SelectedValue;
		}

		public override void WriteValue(T0 item)
		{
			// The ComboBox selects the entry whose value member equals item.
			base.ComboBox.SelectedValue = item;
		}
	}
}
