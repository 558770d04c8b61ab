/*
 * An abstract combo box with a search button. A search keeps the Choices entries that contain the
 * combo text, shows them as the drop-down list, and records each match's position in Choices in
 * MatchedIndices. SelectedChoiceIndex maps the selected match back to that position, and
 * subclasses act on it in OnChoiceChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Annotations;
using App.Controls2;
using Resources;

namespace Mapping;

public abstract class ChoiceEditor : FlowLayout
{
	private string[] choices;

	private int[] matchedIndices;

	private ComboBox comboBox;

	public string[] Choices
	{
		get
		{
			return choices;
		}
		set
		{
			choices = value;
		}
	}

	public int[] MatchedIndices
	{
		get
		{
			return matchedIndices;
		}
		set
		{
			matchedIndices = value;
		}
	}

	public ComboBox ComboBox => comboBox;

	public void SetComboBox(ComboBox value)
	{
		comboBox = value;
	}

	public ChoiceEditor(string[] choices = null)
		: base(LayoutDirection.Horizontal)
	{
		Choices = choices;
		SetComboBox(new ComboBox());
		ComboBox.SelectedIndexChanged += OnChoiceChanged;
		Button searchButton = new Button
		{
			Width = ComboBox.Height,
			Cursor = Cursors.Hand,
			Text = StringTable.GetString30()
		};
		searchButton.Click += OnSearchClick;
		AddControl(ComboBox);
		AddControl(searchButton, 0);
	}

	/// <summary>
	/// For example, with Choices {"ab","cd","abc"} and a search for "ab", the matches are
	/// {"ab","abc"} and MatchedIndices is {0,2}, so picking the second match gives 2. Before the
	/// first search MatchedIndices is null. With no match selected it is -1.
	/// </summary>
	public int SelectedChoiceIndex => ComboBox.SelectedIndex < 0 ? -1 : MatchedIndices[ComboBox.SelectedIndex];

	protected abstract void OnChoiceChanged(object? sender, EventArgs e);

	private void OnSearchClick(object? sender, EventArgs e)
	{
		if (Choices != null)
		{
			string searchText = ComboBox.Text;
			List<string> matches = new List<string>();
			List<int> indices = new List<int>();
			int index = 0;
			foreach (string text in Choices)
			{
				// string.Contains is an ordinal, case-sensitive comparison.
				if (text.Contains(searchText))
				{
					matches.Add(text);
					indices.Add(index);
				}
				index++;
			}
			// MatchedIndices is assigned before DataSource because replacing the data source can
			// raise SelectedIndexChanged, which reads SelectedChoiceIndex.
			MatchedIndices = indices.ToArray();
			ComboBox.DataSource = matches.ToArray();
			ComboBox.DroppedDown = true;
		}
	}
}
