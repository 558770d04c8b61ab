using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Security.Tests
{
    /// <summary>Answers the next modal window (message box, file dialog) from a timer, as a user would.</summary>
    internal static class DialogDriver
    {
        public static void Answer(Action<Form> act)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (form == null) return;
                timer.Stop();
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }

        // Answers the next file dialog: types the path into its editable combo box and presses its
        // accept button.
        public static Timer AnswerFileDialog(string path)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().ToArray())
                {
                    var name = Descendants(dialog).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.Visible);
                    if (name == null || !(dialog.AcceptButton is Button open)) continue;
                    timer.Stop();
                    name.Text = path;
                    open.PerformClick();
                }
            };
            timer.Start();
            return timer;
        }

        public static IEnumerable<Control> Descendants(Control c) =>
            c.Controls.Cast<Control>().SelectMany(x => Descendants(x).Prepend(x));
    }
}
