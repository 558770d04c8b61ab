/*
 * Lets the user pick one of a long list of choices by typing part of it, and selects the chosen
 * index in a combo box.
 */
using System;
using System.Windows.Forms;
using Annotations;
using App.Controls2;
using Mapping;

namespace App.Bindings
{
    public class ListSearchDialog : PageForm
    {
        private readonly TextBox search = new TextBox();

        private readonly ListBox list = new ListBox { Height = 200 };

        private string[] choices = Array.Empty<string>();

        public ListSearchDialog()
        {
            Button ok = new Button { DialogResult = DialogResult.OK, Text = "OK" };
            AcceptButton = ok;
            search.TextChanged += (s, e) => Filter();
            list.DoubleClick += (s, e) => DialogResult = DialogResult.OK;
            GetPage().AddControl(search, 0);
            GetPage().AddControl(list, 1);
            GetPage().AddControl(ok, 0);
        }

        public ListBox GetList() => list;

        private void Filter()
        {
            list.BeginUpdate();
            list.Items.Clear();
            for (int i = 0; i < choices.Length; i++)
            {
                if (choices[i].IndexOf(search.Text, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    list.Items.Add(new FlagItem<int>(i, choices[i]));
                }
            }
            list.EndUpdate();
        }

        /// <summary>
        /// Shows the choices and selects the one picked in the combo box.
        /// </summary>
        public void ChooseItem(ComboBox combo, string[] choices)
        {
            this.choices = choices;
            search.Text = "";
            Filter();
            if (ShowDialog() == DialogResult.OK && list.SelectedItem is FlagItem<int> choice)
            {
                combo.SelectedIndex = choice.Value;
            }
        }
    }
}
