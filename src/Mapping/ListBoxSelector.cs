/*
 * Uses a list box of group names as the group control. The list box sits in a horizontal row
 * beside the thumbnail list view, below the choice editor. List box positions equal group indices
 * because it is bound to the group names.
 */
using System.Windows.Forms;
using Annotations;
using App.Controls2;
using Utilities;

namespace Mapping
{
    public class ListBoxSelector : ListViewSelector
    {
        protected void SetListBox(ListBox value)
        {
            this.listBox = value;
        }

        public ListBox GetListBox()
        {
            return this.listBox;
        }

        public ListBoxSelector(View view = View.LargeIcon) : base(view)
        {
			this.SetListBox(new ListBox
			{
				IntegralHeight = false
			});
			// Group changes in the list box are routed to OnSelectionChanged, which selects the
			// group's first item.
			this.GetListBox().SelectedIndexChanged += this.OnSelectionChanged;
			var page = ((GallerySelector)this).GetPanel() as PagePanel;
			if(page != null)
			{
				var layout = page.GetPage();
				var row = new FlowLayout(LayoutDirection.Horizontal);
				layout.AddContainer(this.GetChoiceEditor(), 0);
				layout.AddContainer(row);
				row.AddControl(this.GetListBox());
				row.AddControl(base.GetListView(), 2);
			}
		}

		public override void AttachGallery(ItemGallery items)
		{
			base.AttachGallery(items);
			this.GetListBox().DataSource = items.GroupNames;
		}

		public override int GetControlIndex()
		{
			return this.GetListBox().SelectedIndex;
		}

		public override void SetControlIndex(int value)
		{
			// Setting this from an item selection raises SelectedIndexChanged, which
			// OnSelectionChanged ignores while updatingControl is set.
			this.GetListBox().SelectedIndex = value;
		}

		private ListBox listBox;
	}
}
