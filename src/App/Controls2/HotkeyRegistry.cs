/*
 * Hotkeys registered with the system (RegisterHotKey) on the HotkeyWindow: the system sends it
 * WM_HOTKEY when one is pressed, whichever program has the focus. noRepeat keeps a held key from
 * repeating the action. The hotkeys are let go when the form that owns the window closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lib.PInvoke;

namespace App.Controls2
{
    public class HotkeyRegistry : IHotkeyManager
    {
        private const uint MOD_ALT = 1, MOD_CONTROL = 2, MOD_SHIFT = 4, MOD_NOREPEAT = 0x4000;

        private readonly HotkeyWindow hotkeyWindow;

        private readonly bool noRepeat;

        private readonly List<Action> actions = new List<Action>();

        private IntPtr window;

        public HotkeyRegistry(HotkeyWindow hotkeyWindow, bool noRepeat)
        {
            this.hotkeyWindow = hotkeyWindow;
            this.noRepeat = noRepeat;
            hotkeyWindow.HotkeyPressed += id => actions[id]();
            hotkeyWindow.Owner.FormClosed += (s, e) =>
            {
                for (int id = 0; id < actions.Count; id++) User32.UnregisterHotKey(window, id);
            };
        }

        public void AddHotkey(Keys modifiers, Keys key, Action action)
        {
            uint mods = ((modifiers & Keys.Alt) != 0 ? MOD_ALT : 0) | ((modifiers & Keys.Control) != 0 ? MOD_CONTROL : 0)
                | ((modifiers & Keys.Shift) != 0 ? MOD_SHIFT : 0) | (noRepeat ? MOD_NOREPEAT : 0);
            window = hotkeyWindow.Handle;
            actions.Add(action);
            User32.RegisterHotKey(window, actions.Count - 1, mods, (uint)key);
        }
    }
}
