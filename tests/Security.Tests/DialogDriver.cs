using System;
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

        public static T Find<T>(Control root, Func<T, bool> match = null) where T : Control
            => root.Controls.Cast<Control>().Select(c => c as T != null && (match == null || match((T)c)) ? (T)c : Find(c, match))
                .FirstOrDefault(c => c != null);
    }
}
