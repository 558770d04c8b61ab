/*
 * Dropdown binding over a plain string array. The array serves both as the entries shown and as
 * the Items searched by the browse dialog.
 */
using System.Windows.Forms;

namespace Editors
{
    public class SimpleComboBinding : ComboBoxBinding
    {
        private string[] _items;

        public SimpleComboBinding(string label = null, string labelText = null, string[] choices = null)
            : base(label, labelText)
        {
            SetControl(new ComboBox
            {
                Margin = Padding.Empty,
                DropDownStyle = ComboBoxStyle.DropDownList
            });
            // Without choices, the list stays empty until Items is set.
            if (choices != null)
            {
                Items = choices;
            }
        }

        public override string[] Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
                ComboBox comboBox = ComboBox;
                object dataSource;
                // With the flag at its default true, the array goes in wrapped in a BindingSource;
                // otherwise it becomes the DataSource directly.
                if (!UsesBindingSource())
                {
                    dataSource = value;
                }
                else
                {
                    dataSource = new BindingSource
                    {
                        DataSource = value
                    };
                }
                comboBox.DataSource = dataSource;
            }
        }
    }
}
