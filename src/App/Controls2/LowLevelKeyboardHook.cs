/*
 * Hotkeys read by a low-level (system-wide) keyboard hook.
 * TODO(step 4): written by the hotkey work.
 */
using System;
using System.Windows.Forms;

namespace App.Controls2
{
    public class LowLevelKeyboardHook : Z
    {
        public void A(Keys modifiers, Keys key, Action action) => throw new NotImplementedException();

        public void A(object sender, FormClosedEventArgs e) => throw new NotImplementedException();

        public void Register() => throw new NotImplementedException();
    }
}
