/*
 * A choice editor that selects, in a TreeView, the entry of the Nodes array at the chosen entry's
 * position in Choices. Nodes is therefore indexed by the same positions as Choices. Nothing
 * happens unless both the tree and Nodes are set.
 */
using System;
using System.Windows.Forms;
using Mapping;

namespace App.Bindings;

public class TreeViewChoiceEditor : ChoiceEditor
{
	private TreeView treeView;

	private TreeNode[] nodes;

	public TreeView TreeView => treeView;

	public void SetTreeView(TreeView value)
	{
		treeView = value;
	}

	public TreeNode[] Nodes
	{
		get
		{
			return nodes;
		}
		set
		{
			nodes = value;
		}
	}

	public TreeViewChoiceEditor(string[] choices = null, TreeView treeView = null)
		: base(choices)
	{
		SetTreeView(treeView);
	}

	protected override void OnChoiceChanged(object? sender, EventArgs e)
	{
		if (TreeView != null && Nodes != null)
		{
			TreeView.SelectedNode = Nodes[SelectedChoiceIndex];
		}
	}
}
