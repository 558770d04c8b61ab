/*
 * Uses a second list view in List mode, filled with group names, as the group control, placed in a
 * row beside the thumbnail list. Its item selection change drives OnSelectionChanged. Its
 * positions are group indices because the names are added in GroupNames order.
 */
using System.Windows.Forms;
using Annotations;
using Utilities;
using App.Controls2;

namespace Mapping
{
    public class ListViewPicker : ListViewSelector
    {
        public ListViewPicker(View view = View.LargeIcon) : base(view)
        {
            SetGroupListView(new FlickerFreeListView
            {
                View = View.List,
                MultiSelect = false
            });
            // This is the group list view set just above, not the thumbnail list.
            GetGroupListView().ItemSelectionChanged += OnSelectionChanged;
            PagePanel page = ((GallerySelector)this).GetPanel() as PagePanel;
            if(page != null)
            {
                LayoutContainer layout = page.GetPage();
                LayoutContainer row = new FlowLayout(LayoutDirection.Horizontal);
                layout.AddContainer(GetChoiceEditor(), 0);
                layout.AddContainer(row);
                row.AddControl(GetGroupListView());
                row.AddControl(base.GetListView(), 2);
            }
        }

        public override void AttachGallery(ItemGallery items)
        {
            base.AttachGallery(items);
            var groupNames = items.GroupNames;
            // A gallery without groups leaves the group list empty.
            if(groupNames != null)
            {
                foreach(var name in groupNames)
                {
                    GetGroupListView().Items.Add(name);
                }
            }
        }

        public override int GetControlIndex()
        {
            // Returns the first selected entry, or -1 when none is selected. MultiSelect is off,
            // so there is at most one.
            var selected = this.GetGroupListView().SelectedIndices;
            if(selected.Count <= 0)
            {
                return -1;
            }
            return selected[0];
        }

        public override void SetControlIndex(int value)
        {
            ListViewExtensions.SelectItem(GetGroupListView(), value);
        }

        public ListView GetGroupListView()
        {
            return groupListView;
        }

        public void SetGroupListView(ListView value)
        {
            groupListView = value;
        }

        private ListView groupListView;
    }
}
