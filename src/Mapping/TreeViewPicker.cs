/*
 * Picks gallery items in a tree: one node per group, holding a node per item with its thumbnail.
 * The item nodes, in gallery order, are the list TreeViewSelector maps the selection through, so
 * a selected group counts as its first item.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Annotations;
using App.Controls2;
using Utilities;

namespace Mapping
{
    public class TreeViewPicker : TreeViewSelector
    {
        private TreeView treeView;

        private List<TreeNode> nodes = new List<TreeNode>();

        public override TreeView GetTreeView() => treeView;

        public override void SetTreeView(TreeView value) => treeView = value;

        public override List<TreeNode> GetNodes() => nodes;

        public override void SetNodes(List<TreeNode> value) => nodes = value;

        public TreeViewPicker()
        {
            SetTreeView(new TreeView { HideSelection = false });
            var page = new PagePanel(LayoutDirection.Vertical);
            page.GetPage().AddControl(GetTreeView(), 1);
            SetPanel(page);
        }

        public override void AttachGallery(ItemGallery items)
        {
            base.AttachGallery(items);
            var tree = GetTreeView();
            tree.Nodes.Clear();
            tree.ImageList = items.Thumbnails;
            var list = new List<TreeNode>();
            foreach (var (name, group) in items.EnumerateGroups())
            {
                var groupNode = tree.Nodes.Add(name);
                foreach (var item in group)
                {
                    var key = item.Handle.ToString();
                    list.Add(groupNode.Nodes.Add(key, item.GetName(), key, key));
                }
            }
            SetNodes(list);
        }
    }
}
