/*
 * Dropdown binding over an array of ObjectEntry values, with an optional SubtitleComboBox. Setting
 * DataItems binds the array and fills Items with each entry's Description text for the search dialog.
 * Label arrays are cached per item array in a static BoundedHistory shared by every instance, so
 * building another field over the same array skips relabeling.
 */
using Annotations;
using Mapping;
using Resources;
using Utilities;
using System;
using System.Windows.Forms;

namespace Editors
{
    public class ArrayComboBinding : ComboBoxBinding
    {
        /// <summary>
        /// Static and shared by every ArrayComboBinding, keyed by the item array passed to
        /// DataItems.
        /// </summary>
        public static readonly BoundedHistory ItemCache = new BoundedHistory(10);

        private ObjectEntry[] _dataItems;

        private string[] _items;

        public override string[] Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
            }
        }

        public ArrayComboBinding(string label = null, string labelText = null, ObjectEntry[] dataSource = null, bool useSubtitleComboBox = false)
            : base(null, null)
        {
            SetTexts(label, labelText);
            if (useSubtitleComboBox)
            {
                SetControl(new SubtitleComboBox
                {
                    Margin = Padding.Empty,
                    DropDownStyle = ComboBoxStyle.DropDownList
                });
            }
            else
            {
                SetControl(new ComboBox
                {
                    Margin = Padding.Empty,
                    DropDownStyle = ComboBoxStyle.DropDownList
                });
            }
            // The setter rejects null, so despite the default a dataSource array must always be
            // passed.
            DataItems = dataSource;
        }

        public ObjectEntry[] DataItems
        {
            get
            {
                return _dataItems;
            }
            set
            {
                // Rejecting null here keeps _dataItems, the DataSource and the labels set
                // together.
                if (value == null)
                {
                    throw new ArgumentNullException(StringTable.GetString0());
                }
                _dataItems = value;
                ComboBox comboBox = base.ComboBox;
                object dataSource;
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
                // On a miss, labels are built in element order so label i matches entry i, then
                // stored so later fields reuse them.
                if (!(ItemCache.Lookup(value) is string[] array))
                {
                    array = new string[value.Length];
                    for (int i = 0; i < array.Length; i++)
                    {
                        array[i] = value[i].Description;
                    }
                    ItemCache.Set(value, array);
                }
                // Only feeds the search dialog; what the combo displays comes from DisplayMember.
                Items = array;
            }
        }

        protected override void Build()
        {
            base.Build();
            ComboBox comboBox = base.ComboBox;
            // Set during Build, after the DataSource from the constructor. Unlike the FlagItem
            // binding, no SubtitleMember is set, even for a SubtitleComboBox.
            comboBox.ValueMember = StringTable.GetString209();
            comboBox.DisplayMember = StringTable.GetString24();
        }
    }
}
