/*
 * Base for dropdown field bindings whose model value is the selected index. Subclasses supply the
 * control and the Items labels. Build adds key handling and, unless it is turned off through
 * SetShowBrowseButton(false), a browse button. The button opens one ListSearchDialog shared by
 * every instance, created on first use, which picks an entry of Items into this combo box.
 */
using Annotations;
using App.Bindings;
using Native;
using Resources;
using System;
using System.Windows.Forms;

namespace Editors
{
    public abstract class ComboBoxBinding : BoundControlBase
    {
        /// <summary>
        /// Static, so all dropdown fields share a single dialog window.
        /// </summary>
        private static ListSearchDialog _searchDialog;

        public abstract string[] Items
        {
            get;
            set;
        }

        public ComboBox ComboBox
        {
            get
            {
                return (ComboBox)Control();
            }
        }

        /// <summary>
        /// Reads the browse-button flag, which must be set before Build runs; changing it
        /// afterwards neither adds nor removes the button.
        /// </summary>
        public bool ShowsBrowseButton()
        {
            return _showBrowseButton;
        }

        public void SetShowBrowseButton(bool value)
        {
            _showBrowseButton = value;
        }

        /// <summary>
        /// Reads the binding-source flag that subclasses check when assigning DataSource: true
        /// wraps their array in a BindingSource, false binds the raw array.
        /// </summary>
        public bool UsesBindingSource()
        {
            return _useBindingSource;
        }

        public void SetUseBindingSource(bool value)
        {
            _useBindingSource = value;
        }

        public static ListSearchDialog GetSearchDialog()
        {
            return _searchDialog;
        }

        public static void SetSearchDialog(ListSearchDialog value)
        {
            _searchDialog = value;
        }

        /// <summary>
        /// Both flags default to true.
        /// </summary>
        private bool _showBrowseButton = true;

        private bool _useBindingSource = true;

        public ComboBoxBinding(string label = null, string labelText = null)
        {
            SetTexts(label, labelText);
            SetControlProperty(StringTable.GetString435());
        }

        protected override void Build()
        {
            base.Build();
            Control().KeyDown += new KeyEventHandler(OnKeyDown);
            if (ShowsBrowseButton())
            {
                Button button = new Button
                {
                    Text = StringTable.GetString30()
                };
                button.Click += new EventHandler(Show);
                ((WizardPage)this).GetHost().InsertControl(1, button, 0, LabelAlignment.Right);
            }
        }

        private void Show(object sender, EventArgs e)
        {
            // The shared dialog is created lazily on the first click from any field.
            if (GetSearchDialog() == null)
            {
                SetSearchDialog(new ListSearchDialog());
            }
            // Retitled and given this combo and its Items on every click, because the other fields
            // reuse the same dialog.
            GetSearchDialog().Text = DefaultText();
            GetSearchDialog().ChooseItem(ComboBox, Items);
        }

        public override object GetValue()
        {
            // Gives -1 when nothing is selected.
            return ComboBox.SelectedIndex;
        }

        public override void LoadValue(object data)
        {
            // ComboBox throws for an index below -1 or at or beyond the item count, so the model
            // value must fit the current list.
            ComboBox.SelectedIndex = (int)Convert.ChangeType(data, typeof(int));
        }
    }
}
