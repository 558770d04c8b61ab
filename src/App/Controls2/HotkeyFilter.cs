/*
 * Hotkeys read by a keyboard hook on the target process's thread.
 * TODO(step 4): written by the hotkey work.
 */
using System;
using System.Windows.Forms;

namespace App.Controls2
{
    public class HotkeyFilter : Z
    {
        public HotkeyFilter(bool f)
        {
        }

        public void A(Keys modifiers, Keys key, Action action) => throw new NotImplementedException();

        public void A(object sender, FormClosedEventArgs e) => throw new NotImplementedException();

        public int GetModifiers() => throw new NotImplementedException();

        public void SetModifiers(int threadId) => throw new NotImplementedException();

        public void SetSecondaryRegistered(bool is32Bit) => throw new NotImplementedException();

        public void Register() => throw new NotImplementedException();

        public void Unregister() => throw new NotImplementedException();
    }
}
