/*
 * Asks the user for a number: a text box for the digits and a check box choosing whether the
 * number is added to the values or replaces them.
 */
using System.Windows.Forms;
using Annotations;
using App.Controls2;

namespace App.Bindings
{
    public class TextInputDialog : PageForm
    {
        private readonly TextBox options = new TextBox();

        private readonly CheckBox checkBox = new CheckBox();

        public TextInputDialog()
        {
            Button ok = new Button { DialogResult = DialogResult.OK, Text = "OK" };
            AcceptButton = ok;
            GetPage().AddControl(options, 0);
            GetPage().AddControl(checkBox, 0);
            GetPage().AddControl(ok, 0);
        }

        public TextBox GetOptions() => options;

        public CheckBox GetCheckBox() => checkBox;
    }
}
