/*
 * A choice editor that scrolls a DataGridView so that the row at the chosen entry's position in
 * Choices is shown first, and then selects that row. Nothing happens when no grid is set.
 */
using System;
using System.Windows.Forms;
using Mapping;

namespace App.Bindings;

public class GridViewChoiceEditor : ChoiceEditor
{
	private DataGridView gridView;

	public DataGridView GridView => gridView;

	public void SetGridView(DataGridView value)
	{
		gridView = value;
	}

	public GridViewChoiceEditor(string[] choices = null, DataGridView gridView = null)
		: base(choices)
	{
		SetGridView(gridView);
	}

	protected override void OnChoiceChanged(object? sender, EventArgs e)
	{
		if (GridView != null)
		{
			int rowIndex = SelectedChoiceIndex;
			GridView.FirstDisplayedScrollingRowIndex = rowIndex;
			GridView.Rows[rowIndex].Selected = true;
		}
	}
}
