/*
 * A choice editor that selects, in a ListBox, the row at the chosen entry's position in Choices.
 * That position is used unchanged as the row index, and nothing happens when no list box is set.
 */
using System;
using System.Windows.Forms;
using Mapping;

namespace App.Bindings;

public class ListBoxChoiceEditor : ChoiceEditor
{
	private ListBox listBox;

	public ListBox ListBox => listBox;

	public void SetListBox(ListBox value)
	{
		listBox = value;
	}

	public ListBoxChoiceEditor(string[] choices = null, ListBox listBox = null)
		: base(choices)
	{
		SetListBox(listBox);
	}

	protected override void OnChoiceChanged(object? sender, EventArgs e)
	{
		if (ListBox != null)
		{
			ListBox.SelectedIndex = SelectedChoiceIndex;
		}
	}
}
