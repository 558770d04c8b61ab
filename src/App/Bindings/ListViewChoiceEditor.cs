/*
 * A choice editor that selects and focuses the list view item at the chosen entry's position in
 * Choices.
 */
using System;
using System.Windows.Forms;
using Mapping;

namespace App.Bindings;

public class ListViewChoiceEditor : ChoiceEditor
{
	private ListView listView;

	public ListView ListView => listView;

	public void SetListView(ListView value)
	{
		listView = value;
	}

	public ListViewChoiceEditor(string[] choices = null, ListView listView = null)
		: base(choices)
	{
		SetListView(listView);
	}

	protected override void OnChoiceChanged(object? sender, EventArgs e)
	{
		// When no list view is set, the null-conditional yields null and the selection is ignored.
		ListViewItem listViewItem = ListView?.Items[SelectedChoiceIndex];
		if (listViewItem != null)
		{
			listViewItem.Selected = true;
			listViewItem.Focused = true;
		}
	}
}
