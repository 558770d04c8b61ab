/*
 * Read-only text fields that show the label for a stored value instead of letting the user edit
 * it. ReadOnlyTextBase builds a read-only TextBox. ChoiceLabel indexes a string array by the
 * value's integer form. The lookup labels search FlagItem or ObjectEntry arrays for the entry
 * whose value equals the stored one and show its text. Assigning Items builds DisplayTexts through
 * the shared text cache, and the constructor's binarySearch flag chooses binary search over a
 * linear scan.
 */
#pragma warning disable 1591

using System;
using System.Windows.Forms;
using Accessors;
using Native;

namespace App.Codegen
{
	public abstract class ReadOnlyTextBase<T0> : App.Controls.WriteOnlyBinding<T0>
	{
		public override bool ShowsButtons()
		{
			return true;
		}

		/// <summary>
		/// Empty override, so the SetReadOnly call in the constructor leaves these fields
		/// unchanged.
		/// </summary>
		public override void SetReadOnly(bool value)
		{
		}

		public ReadOnlyTextBase(string name = null,
			string desc = null)
		{
			SetTexts(name, desc);
			SetReadOnly(true);
		}

		protected override void Build()
		{
			// The TextBox is attached first, so Control() on the next line returns it for the
			// KeyDown hookup.
			AttachControl(new TextBox() {
				ReadOnly = true
			});
			Control().KeyDown += OnKeyDown;
		}
	}

	public class ChoiceLabel<T0> : ReadOnlyTextBase<T0>
	{
		private string[] choices;
		public string[] Choices { get => choices; set => choices = value; }

		public ChoiceLabel(string name = null,
			string desc = null,
			string[] choices = null)
			: base(name, desc)
		{
			// A null array leaves Choices unset rather than overwriting it.
			if (choices != null)
			{
				Choices = choices;
			}
		}

		public override void WriteValue(T0 obj)
		{
			// The value is turned into an int index, so value 2 shows Choices[2]. With Choices
			// null the text becomes null, and a value that isn't IConvertible throws
			// InvalidCastException.
			Control().Text = Choices?[((IConvertible) obj).ToInt32(null)];
		}
	}

	public class ObjectChoiceLabel : ChoiceLabel<object>
	{
		public ObjectChoiceLabel(string name = null,
			string desc = null,
			string[] choices = null)
			: base(name, desc, choices)
		{
		}
	}

	public class LookupLabel<T0> : ReadOnlyTextBase<T0>
	{
		private Mapping.FlagItem<T0>[] items;
		private string[] displayTexts;
		/// <summary>
		/// Set from the constructor's binarySearch argument through SetUseBinarySearch; false means
		/// a linear Array.Find.
		/// </summary>
		private bool useBinarySearch = false;

		public string[] DisplayTexts { get => displayTexts; set => displayTexts = value; }

		public bool GetUseBinarySearch()
		{
			return useBinarySearch;
		}

		public void SetUseBinarySearch(bool value)
		{
			useBinarySearch = value;
		}

		public LookupLabel(string name = null,
			string desc = null,
			Mapping.FlagItem<T0>[] dataSource = null,
			bool binarySearch = false)
			: base(name, desc)
		{
			// Items is assigned before the search mode, and a null dataSource throws from the
			// setter.
			Items = dataSource;
			SetUseBinarySearch(binarySearch);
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

				DisplayTexts = strings;
			}
		}

		public override void WriteValue(T0 item)
		{
			if (Items == null)
			{
				throw new NullReferenceException(Resources.StringTable.GetString210());
			}

			Mapping.FlagItem<T0> match = null;
			// The first entry is tested directly before any search, so a value that matches it
			// skips both search paths.
			if (Items.Length > 0 && Items[0].GetValue().Equals(item))
			{
				match = Items[0];
			}
			else
			{
				// Binary search is used only when enabled and the value implements IComparable;
				// each entry's value is cast to IComparable for the comparison.
				if (GetUseBinarySearch() && item is IComparable comparable)
				{
					match = Utilities.Helpers.BinarySearchValue(Items, comparable, entry => (IComparable) entry.GetValue());
				}
				else
				{
					match = Array.Find(Items, entry => entry.GetValue().Equals(item));
				}
			}
			// With no match the previous text stays on screen.
			if (match != null)
			{
				Control().Text = match.Description;
			}
		}
	}

	public class ObjectLookupLabel : ReadOnlyTextBase<object>
	{
		private Mapping.ObjectEntry[] items;
		private System.Type elementType;

		private string[] displayTexts;
		private bool useBinarySearch = false;
		public System.Type ElementType()
		{
			return elementType;
		}

		private void SetElementType(System.Type type)
		{
			elementType = type;
		}

		public string[] DisplayTexts { get => displayTexts; set => displayTexts = value; }

		public bool GetUseBinarySearch()
		{
			return useBinarySearch;
		}

		public void SetUseBinarySearch(bool value)
		{
			useBinarySearch = value;
		}

		public ObjectLookupLabel(string name = null,
			string desc = null,
			Mapping.ObjectEntry[] dataSource = null,
			bool binarySearch = false)
			: base(name, desc)
		{
			Items = dataSource;
			SetUseBinarySearch(binarySearch);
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
					// Unlike the combo, there is no null check on the first entry itself, only on
					// its value.
					SetElementType(items[0].GetValue()?.GetType());
				}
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

				DisplayTexts = strings;
			}
		}

		public override void WriteValue(object item)
		{
			if (Items == null)
			{
				throw new NullReferenceException(Resources.StringTable.GetString210());
			}

			Mapping.ObjectEntry match = null;
			// Converts to the recorded element type first so the Equals tests below compare like
			// types; a stored short 7 becomes int 7 for int-valued entries. Null matches nothing.
			if (item != null && item.GetType() != ElementType() && ElementType() != null)
			{
				item = Convert.ChangeType(item, ElementType());
			}
			if (Items.Length > 0 && Items[0].GetValue().Equals(item))
			{
				match = Items[0];
			}
			else
			{
				// Same search choice as LookupLabel.
				if (GetUseBinarySearch() && item is IComparable comparable)
				{
					match = Utilities.Helpers.BinarySearchValue(Items, comparable, entry => (IComparable) entry.GetValue());
				}
				else
				{
					match = Array.Find(Items, entry => entry.GetValue().Equals(item));
				}
			}
			if (match != null)
			{
				Control().Text = match.Description;
			}
		}
	}
}
