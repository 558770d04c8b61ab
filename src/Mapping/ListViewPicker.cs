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
            SetItemListView(new FlickerFreeListView
            {
                View = View.List,
                MultiSelect = false
            });
            // GetPanel here returns the group list view set just above, not the thumbnail list.
            GetPanel().ItemSelectionChanged += OnSelectionChanged;
            PagePanel page = ((GallerySelector)this).GetPanel() as PagePanel;
            if(page != null)
            {
                LayoutContainer layout = page.GetPage();
                LayoutContainer row = new FlowLayout(LayoutDirection.Horizontal);
                layout.AddContainer(GetChoiceEditor(), 0);
                layout.AddContainer(row);
                row.AddControl(GetPanel());
                row.AddControl(base.GetListView(), 2);
            }
        }

        public override void AttachGallery(ItemGallery items)
        {
            base.AttachGallery(items);
            var ss = items.GroupNames;
            // A gallery without groups leaves the group list empty.
            if(ss != null)
            {
                foreach(var s in ss)
                {
                    GetPanel().Items.Add(s);
                }
            }
        }

        public override int GetControlIndex()
        {
            // Returns the first selected entry, or -1 when none is selected. MultiSelect is off,
            // so there is at most one.
            var t = this.GetPanel().SelectedIndices;
            if(t.Count <= 0)
            {
                return -1;
            }
            return t[0];
        }

        public override void SetControlIndex(int value)
        {
            ListViewExtensions.SelectItem(GetPanel(), value);
        }

        public new ListView GetPanel()
        {
            return groupListView;
        }

        public void SetItemListView(ListView value)
        {
            groupListView = value;
        }

        private ListView groupListView;
    }
}
