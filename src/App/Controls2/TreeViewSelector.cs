/*
 * Maps tree selection to an index within the node list returned by GetNodes. A selected node that
 * is not in that list counts by the position of its first child, and no selected node gives -1.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Utilities;

namespace App.Controls2
{
    public abstract class TreeViewSelector : GallerySelector
    {
		public abstract TreeView GetTreeView();
		public abstract void SetTreeView(TreeView value);

		public abstract List<TreeNode> GetNodes();
		public abstract void SetNodes(List<TreeNode> value);

		public override int GetSelectedIndex()
		{
			var node = this.GetTreeView().SelectedNode;
			if(node == null)
			{
				return -1;
			}
			var result = this.GetNodes().IndexOf(node);
			if(result == -1)
			{
				result = this.GetNodes().IndexOf(node.FirstNode);
			}
			return result;
		}

		public override void SetSelectedIndex(int index)
		{
			// An index outside the node list throws.
			this.GetTreeView().SelectedNode = this.GetNodes()[index];
		}
	}
}
