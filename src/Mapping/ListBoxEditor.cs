/*
 * A horizontal layout that pairs a ListBoxChoiceEditor with a ListBox, both fed the same choices
 * array. A search in the editor selects the matching row of the list box because the positions in
 * Choices and the list box rows coincide. ChoiceEditor exposes the editor, and Choices is read
 * through it.
 */
using System.Windows.Forms;
using Annotations;
using App.Bindings;
using App.Controls2;

namespace Mapping;

public class ListBoxEditor : FlowLayout
{
	private ListBox listBox;

	private ListBoxChoiceEditor choiceEditor;

	public ListBox ListBox => listBox;

	public void SetListBox(ListBox value)
	{
		listBox = value;
	}

	public ListBoxChoiceEditor ChoiceEditor => choiceEditor;

	public void SetChoiceEditor(ListBoxChoiceEditor value)
	{
		choiceEditor = value;
	}

	public string[] Choices
	{
		get
		{
			return ChoiceEditor.Choices;
		}
	}

	public ListBoxEditor(string[] choices = null)
		: base(LayoutDirection.Horizontal)
	{
		SetListBox(new ListBox
		{
			DataSource = choices
		});
		SetChoiceEditor(new ListBoxChoiceEditor(choices, ListBox));
		AddContainer(ChoiceEditor, 0);
		AddControl(ListBox);
	}
}
