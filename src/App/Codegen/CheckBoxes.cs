/*
 * Check box groups that edit a flags value with one check box per flag. CheckBoxGroup builds a row
 * holding an inner flow or fixed-column grid of check boxes, plus optional select-all and
 * select-none buttons. The boxes are labelled from Labels or else from the subclass's FlagItems.
 * The two subclasses take each box's flag from Flags, then Items, then 1 << index. They OR the
 * checked flags together on read, and on write they check each box whose flag shares a bit with
 * the value.
 */
#pragma warning disable 1591

using System;
using System.Linq;
using System.Windows.Forms;
using Accessors;
using Annotations;
using App.Controls2;
using Native;
using Resources;

namespace App.Codegen
{
	public abstract class CheckBoxGroup<T0> : App.Controls.ReadWriteBinding<T0>
	{
		private string[] labels;
		private string[] hints;

		private T0[] flags;

		private int columns = 0;
		private bool showButtons;

		/// <summary>
		/// Subclasses expose their entry arrays here so boxes can take their text from entries when
		/// Labels is null.
		/// </summary>
		protected abstract System.Collections.Generic.IList<LabeledItem> FlagItems { get; }

		public string[] Labels { get => labels; set => labels = value; }
		public string[] Hints { get => hints; set => hints = value; }
		public T0[] Flags { get => flags; set => flags = value; }

		public int GetColumns()
		{
			return columns;
		}

		/// <summary>
		/// Sets the column count; 0 means a single horizontal flow instead of a grid.
		/// </summary>
		public void SetColumns(int value)
		{
			columns = value;
		}

		public bool GetShowButtons()
		{
			return showButtons;
		}

		public void SetShowButtons(bool value)
		{
			showButtons = value;
		}

		private System.Windows.Forms.CheckBox[] checkBoxes;
		public CheckBox[] CheckBoxes { get => checkBoxes; private set => checkBoxes = value; }

		public CheckBoxGroup(string name = null,
			string desc = null,
			string[] labels = null,
			T0[] flags = null,
			int columns = 0,
			bool showButtons = false)
		{
			SetTexts(name, desc);
			Labels = labels;
			Flags = flags;
			SetColumns(columns);
			SetShowButtons(showButtons);
		}

		/// <summary>
		/// Labels take precedence over FlagItems, so 3 labels and 5 items give 3 boxes. With
		/// neither, the group has no boxes.
		/// </summary>
		public int GetItemCount()
		{
			if (Labels != null)
			{
				return Labels.Length;
			}
			if (FlagItems != null)
			{
				return FlagItems.Count;
			}
			return 0;
		}

		public string GetItemText(int i)
		{
			if (Labels != null)
			{
				return Labels[i];
			}
			if (FlagItems != null)
			{
				return FlagItems[i].Description;
			}
			return null;
		}

		protected override void Build()
		{
			LayoutContainer row = AddRow(null, LabelAlignment.Stretch, false);
			SetHost(new FlowLayout(LayoutDirection.Horizontal));
			row.AddContainer(this.GetHost());
			LayoutContainer boxes;
			// A nonzero column count lays the boxes out in a GridLayout with that many columns; 0
			// keeps them on one horizontal flow.
			if (GetColumns() == 0) boxes = new FlowLayout(LayoutDirection.Horizontal);
			else boxes = new GridLayout(0, GetColumns(), 10, 0);
			GetHost().AddContainer(boxes, 1, LabelAlignment.Stretch);
			// The array is sized from GetItemCount, so index i lines up with the flag that the
			// subclasses' GetFlag(int i) returns for the same i.
			CheckBoxes = new CheckBox[GetItemCount()];
			for (int i = 0; i < GetItemCount(); i++)
			{
				CheckBox checkBox = new CheckBox() {
					Text = GetItemText(i)
				};
				CheckBoxes[i] = checkBox;
				boxes.AddControl(checkBox, 0, LabelAlignment.Default);
				if(!string.IsNullOrEmpty(Hints?.ElementAt(i))) WinFormsExtensions.SetTooltip(checkBox, Hints[i]);
			}
			FlowLayout buttons = new FlowLayout(LayoutDirection.Horizontal);
			GetHost().AddContainer(buttons, 0, LabelAlignment.Default);
			// The buttons row is added even when select-all and select-none are off, so AddButtons
			// always gets a container.
			if (GetShowButtons())
			{
				Button selectAll = new Button() {
					Text = StringTable.GetString21(),
					Size = ButtonSize,
					Margin = Padding.Empty
				};
				selectAll.Click += SelectAll;
				Button selectNone = new Button() {
					Text = StringTable.GetString58(),
					Size = ButtonSize,
					Margin = Padding.Empty
				};
				selectNone.Click += SelectNone;
				buttons.AddControl(selectAll, 0);
				buttons.AddControl(selectNone, 0);
			}
			AddButtons(buttons, 2);
			SetControl(CheckBoxes.FirstOrDefault());
		}

		private void SelectAll(object sender, EventArgs e)
		{
			// Returns early when Build has not run and no boxes exist yet.
			if (CheckBoxes == null)
			{
				return;
			}

			foreach (var checkBox in CheckBoxes)
			{
				checkBox.Checked = true;
			}
		}

		private void SelectNone(object sender, EventArgs e)
		{
			if (CheckBoxes == null)
			{
				return;
			}

			foreach (var checkBox in CheckBoxes)
			{
				checkBox.Checked = false;
			}
		}
	}

	public class FlagsCheckBoxGroup<T0> : CheckBoxGroup<T0>
		where T0 : struct, IConvertible
	{
		private Mapping.FlagItem<T0>[] items;

		public Mapping.FlagItem<T0>[] Items { get => items; set => items = value; }

		public FlagsCheckBoxGroup(string name = null,
			string desc = null,
			string[] labels = null,
			T0[] flags = null,
			int columns = 0,
			bool showButtons = false,
			Mapping.FlagItem<T0>[] dataSource = null)
			: base(name, desc, labels, flags, columns, showButtons)
		{
			Items = dataSource;
		}

		public T0 GetFlag(int i)
		{
			if (Flags != null)
			{
				return Flags[i];
			}
			else if (Items != null)
			{
				return Items[i].GetValue();
			}
			else
			{
				// Without Flags or Items, box i stands for bit i, so box 3 maps to 8.
				return BitUtility.Cast<int, T0>(1 << i);
			}
		}

		public override T0 ReadValue()
		{
			// Flags are widened to long so any integral base type fits before the result is cast
			// back to T0. With the default flags, boxes 0 and 2 checked give 1 | 4 = 5.
			long result = 0;
			for (int i = 0; i < CheckBoxes.Length; i++)
			{
				if (CheckBoxes[i].Checked)
				{
					result |= GetFlag(i).ToInt64(null);
				}
			}
			return BitUtility.Cast<long, T0>(result);
		}

		public override void WriteValue(T0 obj)
		{
			long value = obj.ToInt64(null);
			for (int i = 0; i < CheckBoxes.Length; i++)
			{
				// A box is checked when its flag shares any bit with the value. Value 6 checks the
				// boxes for 2 and 4 but not 1, and a multi-bit flag shows checked even if only
				// part of it is set.
				CheckBoxes[i].Checked = (value & GetFlag(i).ToInt64(null)) != 0;
			}
		}

		protected override System.Collections.Generic.IList<LabeledItem> FlagItems => Items;
	}

	public class ObjectFlagsCheckBoxGroup : CheckBoxGroup<object>
	{
		private Mapping.ObjectEntry[] items;

		public Mapping.ObjectEntry[] Items { get => items; set => items = value; }

		public ObjectFlagsCheckBoxGroup(string name = null,
			string desc = null,
			string[] labels = null,
			object[] flags = null,
			int columns = 0,
			bool showButtons = false,
			Mapping.ObjectEntry[] dataSource = null)
			: base(name, desc, labels, flags, columns, showButtons)
		{
			Items = dataSource;
		}

		public object GetFlag(int i)
		{
			if (Flags != null)
			{
				return Flags[i];
			}
			else if (Items != null)
			{
				return Items[i].GetValue();
			}
			else
			{
				// Default flags are boxed ints, which is why ReadValue and WriteValue reach them
				// through IConvertible.
				return 1 << i;
			}
		}

		public override object ReadValue()
		{
			long result = 0;
			for (int i = 0; i < CheckBoxes.Length; i++)
			{
				if (CheckBoxes[i].Checked)
				{
					result |= ((IConvertible)GetFlag(i)).ToInt64(null);
				}
			}
			// The result is always returned as a boxed long, whatever type the flags had.
			return result;
		}

		public override void WriteValue(object obj)
		{
			long value = ((IConvertible)obj).ToInt64(null);
			for (int i = 0; i < CheckBoxes.Length; i++)
			{
				CheckBoxes[i].Checked = (value & ((IConvertible)GetFlag(i)).ToInt64(null)) != 0;
			}
		}

		protected override System.Collections.Generic.IList<LabeledItem> FlagItems => Items;
	}
}
