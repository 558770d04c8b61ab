/*
 * Hotkeys read by a low-level keyboard hook (WH_KEYBOARD_LL): it sees every key pressed on the
 * system, whichever program has the focus. OnFormClosed(sender, e) takes the hook off when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Lib.PInvoke;

namespace App.Controls2
{
    public class LowLevelKeyboardHook : IHotkeyManager
    {
        private const int WH_KEYBOARD_LL = 13, WM_KEYDOWN = 0x0100, WM_SYSKEYDOWN = 0x0104;

        private readonly Dictionary<Keys, Action> actions = new Dictionary<Keys, Action>();

        // Kept in a field so the collector leaves the delegate the system calls.
        private readonly User32.HookProc proc;

        private IntPtr hook;

        public LowLevelKeyboardHook()
        {
            proc = OnKey;
        }

        public void AddHotkey(Keys modifiers, Keys key, Action action) => actions[modifiers | key] = action;

        public void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            if (hook != IntPtr.Zero) User32.UnhookWindowsHookEx(hook);
            hook = IntPtr.Zero;
        }

        public void Register() => hook = User32.SetWindowsHookEx(WH_KEYBOARD_LL, proc, IntPtr.Zero, 0);

        private IntPtr OnKey(int code, IntPtr message, IntPtr data)
        {
            if (code >= 0 && ((int)message == WM_KEYDOWN || (int)message == WM_SYSKEYDOWN)) Run(actions, (Keys)Marshal.ReadInt32(data));
            return User32.CallNextHookEx(hook, code, message, data);
        }

        /// <summary>Runs the action of the key with the modifiers held down now.</summary>
        internal static bool Run(Dictionary<Keys, Action> actions, Keys key)
        {
            Keys modifiers = (Down(Keys.ControlKey) ? Keys.Control : 0) | (Down(Keys.ShiftKey) ? Keys.Shift : 0) | (Down(Keys.Menu) ? Keys.Alt : 0);
            if (!actions.TryGetValue(modifiers | key, out Action action)) return false;
            action();
            return true;
        }

        private static bool Down(Keys key) => (User32.GetAsyncKeyState((int)key) & 0x8000) != 0;
    }
}
