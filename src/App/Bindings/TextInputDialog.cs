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
        private readonly TextBox numberBox = new TextBox();

        private readonly CheckBox checkBox = new CheckBox();

        public TextInputDialog()
        {
            Button ok = new Button { DialogResult = DialogResult.OK, Text = "OK" };
            AcceptButton = ok;
            GetPage().AddControl(numberBox, 0);
            GetPage().AddControl(checkBox, 0);
            GetPage().AddControl(ok, 0);
        }

        public TextBox GetNumberBox() => numberBox;

        public CheckBox GetCheckBox() => checkBox;
    }
}
