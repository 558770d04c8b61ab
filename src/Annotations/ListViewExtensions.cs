/*
 * Extension methods that fill a ListView from a two-dimensional string table and check, uncheck,
 * toggle, save and restore its rows. BindListViewCommands adds five buttons to a layout container.
 * Their handlers share one ListViewCheckHandlers instance that holds the target list view. Saved
 * checks are the CheckedIndices collection written by WinFormsExtensions.TrySaveToFile and read
 * back as an int array by RestoreCheckedItems. Most methods wrap their changes in BeginUpdate and
 * EndUpdate.
 */
using System;
using System.Windows.Forms;
using Accessors;
using Resources;

namespace Annotations;

public static class ListViewExtensions
{
	/// <summary>
	/// Each table row becomes one appended item. Column firstColumn gives the item text and later
	/// columns give subitems. For example, a 3x4 table with firstColumn 1 needs exactly 3 list view
	/// columns, and each item takes its text from column 1 and subitems from columns 2 and 3.
	/// </summary>
	public static void FillFromTable(this ListView listView, string[,] table, int firstColumn = 0)
	{
		int rowCount = table.GetLength(0);
		int columnCount = table.GetLength(1);
		ListView.ListViewItemCollection items = listView.Items;
		// The column check throws before any item is added, so a mismatch leaves the list
		// unchanged.
		if (listView.Columns.Count != columnCount - firstColumn)
		{
			string message = string.Format(StringTable.GetString29(), listView.Columns.Count, columnCount - firstColumn);
			throw new InvalidOperationException(message);
		}
		listView.BeginUpdate();
		for (int i = 0; i < rowCount; i++)
		{
			ListViewItem listViewItem = new ListViewItem(table[i, firstColumn]);
			for (int j = firstColumn + 1; j < columnCount; j++)
			{
				listViewItem.SubItems.Add(table[i, j]);
			}
			items.Add(listViewItem);
		}
		// Columns are sized to their content only after all rows are in, while updates are still
		// suspended.
		listView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
		listView.EndUpdate();
	}

	/// <summary>
	/// The index must be a valid item index. The item is scrolled into view first and then focused
	/// and selected, and this method does not clear other selections itself.
	/// </summary>
	public static void SelectItem(this ListView listView, int index)
	{
		listView.EnsureVisible(index);
		ListViewItem listViewItem = listView.Items[index];
		listViewItem.Focused = true;
		listViewItem.Selected = true;
	}

	public static void CheckAllItems(this ListView listView, bool check = true)
	{
		listView.BeginUpdate();
		foreach (ListViewItem item in listView.Items)
		{
			item.Checked = check;
		}
		listView.EndUpdate();
	}

	public static void ToggleSelectedChecks(this ListView listView, bool toggle = true)
	{
		listView.BeginUpdate();
		foreach (ListViewItem selectedItem in listView.SelectedItems)
		{
			// With toggle true each selected item's check is flipped; with toggle false the
			// expression is always true, so every selected item is checked.
			selectedItem.Checked = (!toggle || !selectedItem.Checked);
		}
		listView.EndUpdate();
	}

	public static void CheckItemsAt(this ListView listView, int[] indices, bool check = true)
	{
		listView.BeginUpdate();
		ListView.ListViewItemCollection items = listView.Items;
		foreach (int index in indices)
		{
			items[index].Checked = check;
		}
		listView.EndUpdate();
	}

	public static void RestoreCheckedItems(this ListView listView)
	{
		// A null result means nothing was loaded, and the list is then left as it is.
		int[] indices = WinFormsExtensions.LoadFromFile<int[]>(null);
		if (indices != null)
		{
			// Unchecking everything first means that only the saved indices end up checked.
			listView.CheckAllItems(check: false);
			listView.CheckItemsAt(indices, check: true);
		}
	}

	public static void BindListViewCommands(this LayoutContainer container, ListView listView)
	{
		ListViewCheckHandlers handlers = new ListViewCheckHandlers();
		handlers.listView = listView;
		WinFormsExtensions.CreateButtons(container, new (string, EventHandler)[]
		{
			(ErrorMessages.CheckAllText(), new EventHandler(handlers.CheckAll)),
			(ErrorMessages.UncheckAllText(), new EventHandler(handlers.UncheckAll)),
			(ErrorMessages.ToggleSelectedText(), new EventHandler(handlers.ToggleSelected)),
			(ErrorMessages.SaveCheckedText(), new EventHandler(handlers.SaveCheckedIndices)),
			(ErrorMessages.RestoreCheckedText(), new EventHandler(handlers.RestoreChecked))
		}, 0, false);
	}

	/// <summary>
	/// Holds the list view the buttons act on, so each button handler can reach it.
	/// </summary>
	private sealed class ListViewCheckHandlers
	{
		public ListView listView;

		internal void CheckAll(object sender, EventArgs e)
		{
			CheckAllItems(listView, check: true);
		}

		internal void UncheckAll(object sender, EventArgs e)
		{
			CheckAllItems(listView, check: false);
		}

		internal void ToggleSelected(object sender, EventArgs e)
		{
			ToggleSelectedChecks(listView, toggle: true);
		}

		internal void SaveCheckedIndices(object sender, EventArgs e)
		{
			// Writes the current checked indices so that RestoreCheckedItems can read them back as
			// an int array.
			WinFormsExtensions.TrySaveToFile(listView.CheckedIndices, null, null);
		}

		internal void RestoreChecked(object sender, EventArgs e)
		{
			RestoreCheckedItems(listView);
		}
	}
}
