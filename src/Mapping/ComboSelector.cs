/*
 * Uses a combo box of group names as the group control. It lays out the choice editor, the combo
 * box and the thumbnail list view in the page panel.
 */
using System.Windows.Forms;
using Annotations;
using App.Controls2;
using Utilities;

namespace Mapping
{
    public class ComboSelector: ListViewSelector
    {
        public new System.Windows.Forms.ComboBox GetPanel()
        {
            return comboBox;
        }

        protected void SetComboBox(System.Windows.Forms.ComboBox value)
        {
            comboBox = value;
        }

        public ComboSelector(View view = View.LargeIcon): base(view)
        {
            SetComboBox(new ComboBox());
            GetPanel().SelectedIndexChanged += OnSelectionChanged;
            var page = ((GallerySelector)this).GetPanel() as PagePanel;
            if(page != null)
            {
                var tlp = page.GetPage();
                tlp.AddContainer(GetChoiceEditor(), 0);
                tlp.AddControl(GetPanel(), 0);
                tlp.AddControl(base.GetListView());
            }
        }

        public override void AttachGallery(ItemGallery items)
        {
            base.AttachGallery(items);
            // Bound to the group names, so combo box positions equal group indices.
            this.GetPanel().DataSource = items.GroupNames;
        }

        public override int GetControlIndex()
        {
            return this.GetPanel().SelectedIndex;
        }

        public override void SetControlIndex(int value)
        {
            // Raises SelectedIndexChanged. OnSelectionChanged then returns early because
            // updatingControl is set around this call.
            this.GetPanel().SelectedIndex = value;

        }

        private ComboBox comboBox;
    }
}
