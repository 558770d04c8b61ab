/*
 * Hotkeys registered with the system (RegisterHotKey) on the window t.
 * TODO(step 4): written by the hotkey work.
 */
using System;
using System.Windows.Forms;

namespace App.Controls2
{
    public class HotkeyRegistry : Z
    {
        public HotkeyRegistry(t owner, bool global)
        {
        }

        public void A(Keys modifiers, Keys key, Action action) => throw new NotImplementedException();
    }
}
