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
        public System.Windows.Forms.ComboBox GetComboBox()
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
            GetComboBox().SelectedIndexChanged += OnSelectionChanged;
            var page = ((GallerySelector)this).GetPanel() as PagePanel;
            if(page != null)
            {
                var layout = page.GetPage();
                layout.AddContainer(GetChoiceEditor(), 0);
                layout.AddControl(GetComboBox(), 0);
                layout.AddControl(base.GetListView());
            }
        }

        public override void AttachGallery(ItemGallery items)
        {
            base.AttachGallery(items);
            // Bound to the group names, so combo box positions equal group indices.
            this.GetComboBox().DataSource = items.GroupNames;
        }

        public override int GetControlIndex()
        {
            return this.GetComboBox().SelectedIndex;
        }

        public override void SetControlIndex(int value)
        {
            // Raises SelectedIndexChanged. OnSelectionChanged then returns early because
            // updatingControl is set around this call.
            this.GetComboBox().SelectedIndex = value;

        }

        private ComboBox comboBox;
    }
}
