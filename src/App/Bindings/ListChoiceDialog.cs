/*
 * Lets the user pick one entry of a list: a line of text above a list box, and OK.
 * PresetEditor picks a preset file from its index with it.
 */
using System;
using System.Windows.Forms;
using Annotations;
using App.Controls2;

namespace App.Bindings
{
    public class ListChoiceDialog : PageForm
    {
        private readonly Label label = new Label { AutoSize = true };

        private readonly ListBox list = new ListBox { Height = 200 };

        public ListChoiceDialog()
        {
            Button ok = new Button { DialogResult = DialogResult.OK, Text = "OK" };
            AcceptButton = ok;
            list.DoubleClick += (s, e) => DialogResult = DialogResult.OK;
            GetPage().AddControl(label, 0);
            GetPage().AddControl(list, 1);
            GetPage().AddControl(ok, 0);
        }

        public void SetText(string text) => label.Text = text;

        public string[] Items
        {
            set
            {
                list.Items.Clear();
                list.Items.AddRange(value ?? Array.Empty<string>());
            }
        }

        public ListBox GetList() => list;

        /// <summary>
        /// Shows the dialog and returns the index of the chosen entry, or -1 when none is chosen.
        /// </summary>
        public int ShowChoice() => ShowDialog() == DialogResult.OK ? list.SelectedIndex : -1;
    }
}
