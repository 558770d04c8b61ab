/*
 * Hotkeys read by a keyboard hook (WH_KEYBOARD) on the thread of the target's window, so they act
 * only while the target has the focus. ConfigForm hooks the thread of each target it attaches to
 * (SetThreadId, then Register); GetThreadId is the thread hooked, 0 for none.
 * passOn lets a hotkey's key go on to the target too; without it the target never sees the key.
 * OnFormClosed(sender, e) takes the hook off when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lib.PInvoke;

namespace App.Controls2
{
    public class HotkeyFilter : IHotkeyManager
    {
        private const int WH_KEYBOARD = 2;

        private readonly Dictionary<Keys, Action> actions = new Dictionary<Keys, Action>();

        // Kept in a field so the collector leaves the delegate the system calls.
        private readonly User32.HookProc proc;

        private readonly bool passOn;

        private int threadId;

        private bool is32Bit;

        private IntPtr hook;

        public HotkeyFilter(bool passOn)
        {
            this.passOn = passOn;
            proc = OnKey;
        }

        public void AddHotkey(Keys modifiers, Keys key, Action action) => actions[modifiers | key] = action;

        public void OnFormClosed(object sender, FormClosedEventArgs e) => Unregister();

        public int GetThreadId() => threadId;

        public void SetThreadId(int threadId) => this.threadId = threadId;

        /// <summary>Whether the hooked thread is a 32-bit process's</summary>
        public void SetIs32Bit(bool is32Bit) => this.is32Bit = is32Bit;

        public void Register() => hook = User32.SetWindowsHookEx(WH_KEYBOARD, proc, IntPtr.Zero, threadId);

        public void Unregister()
        {
            if (hook != IntPtr.Zero) User32.UnhookWindowsHookEx(hook);
            hook = IntPtr.Zero;
            threadId = 0;
        }

        private IntPtr OnKey(int code, IntPtr key, IntPtr flags)
        {
            // Bit 31 of the flags is set when the key is let go.
            if (code >= 0 && ((long)flags & 0x80000000) == 0 && LowLevelKeyboardHook.Run(actions, (Keys)(int)key) && !passOn) return (IntPtr)1;
            return User32.CallNextHookEx(hook, code, key, flags);
        }
    }
}
