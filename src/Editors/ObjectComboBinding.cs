/*
 * Dropdown binding over an array of FlagItem<T> values, with an optional SubtitleComboBox. Setting
 * DataItems binds the array to the combo and fills Items with each element's GetLabel text, which
 * the search dialog uses. Label arrays are cached in ComboDefaults.ItemTextCache by item array,
 * so fields over the same array reuse one label list.
 */
using Annotations;
using App.Codegen;
using Mapping;
using Resources;
using System;
using System.Windows.Forms;

namespace Editors
{
    public class ObjectComboBinding<T> : ComboBoxBinding
    {
        private FlagItem<T>[] _dataItems;

        private string[] _items;

        public FlagItem<T>[] DataItems
        {
            get
            {
                return _dataItems;
            }
            set
            {
                // The constructor's dataSource defaults to null, yet null is rejected here, so
                // callers must always pass an array.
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
                // On a cache miss, labels are built in element order, so label i describes item i
                // and a search result's position lines up with SelectedIndex.
                if (!(ComboDefaults.ItemTextCache.Lookup(value) is string[] array))
                {
                    array = new string[value.Length];
                    for (int i = 0; i < array.Length; i++)
                    {
                        array[i] = value[i].Description;
                    }
                    ComboDefaults.ItemTextCache.Set(value, array);
                }
                // The labels go only to Items, for the search dialog; the combo itself displays
                // through DisplayMember.
                Items = array;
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
            }
        }

        public ObjectComboBinding(string label = null, string labelText = null, FlagItem<T>[] dataSource = null, bool useSubtitleComboBox = false)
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
            // Runs the DataItems setter, which needs the combo created just above.
            DataItems = dataSource;
        }

        protected override void Build()
        {
            base.Build();
            ComboBox comboBox = base.ComboBox;
            // Member names take effect only once Build runs. The model still receives
            // SelectedIndex from the base, not the ValueMember value.
            comboBox.ValueMember = StringTable.GetString25();
            comboBox.DisplayMember = StringTable.GetString24();
            // Only a SubtitleComboBox gets a third member to show under each entry.
            if (comboBox is SubtitleComboBox subtitleComboBox)
            {
                subtitleComboBox.SubtitleMember = StringTable.GetString208();
            }
        }
    }
}
