/*
 * Stand-in for the keyboard and the user32.dll calls that listen to it: registered hotkeys
 * (RegisterHotKey), keyboard hooks (SetWindowsHookEx WH_KEYBOARD on a thread, WH_KEYBOARD_LL for
 * the whole system) and the key state (GetAsyncKeyState). Keyboard.Press is a user pressing a key
 * with its modifiers: a hotkey registered for it gets WM_HOTKEY on its window, low-level hooks get
 * the key down and up, and a thread hook gets them when its thread is a running stand-in target's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Lib.PInvoke
{
    public static partial class User32
    {
        public const int WH_KEYBOARD = 2;
        public const int WH_KEYBOARD_LL = 13;
        public const int WM_KEYDOWN = 0x0100;
        public const int WM_KEYUP = 0x0101;
        public const int WM_HOTKEY = 0x0312;
        public const uint MOD_ALT = 1, MOD_CONTROL = 2, MOD_SHIFT = 4, MOD_NOREPEAT = 0x4000;
        private const int ERROR_HOTKEY_ALREADY_REGISTERED = 1409, ERROR_HOTKEY_NOT_REGISTERED = 1419;

        public delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        internal sealed class Hook
        {
            public int Type, ThreadId;
            public HookProc Proc;
        }

        internal static readonly List<(IntPtr Window, int Id, uint Modifiers, uint Key)> Hotkeys = new List<(IntPtr, int, uint, uint)>();
        internal static readonly Dictionary<IntPtr, Hook> Hooks = new Dictionary<IntPtr, Hook>();
        private static long _nextHook = 0x1000;

        public static bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk)
        {
            uint modifiers = fsModifiers & (MOD_ALT | MOD_CONTROL | MOD_SHIFT);
            if (Hotkeys.Any(h => h.Modifiers == modifiers && h.Key == vk))
                return Kernel32.Fail(ERROR_HOTKEY_ALREADY_REGISTERED, false);
            Hotkeys.Add((hWnd, id, modifiers, vk));
            return true;
        }

        public static bool UnregisterHotKey(IntPtr hWnd, int id)
            => Hotkeys.RemoveAll(h => h.Window == hWnd && h.Id == id) > 0 || Kernel32.Fail(ERROR_HOTKEY_NOT_REGISTERED, false);

        /// <summary>A thread hook needs a running thread; a low-level hook takes thread 0.</summary>
        public static IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId)
        {
            if (lpfn == null || (idHook == WH_KEYBOARD_LL) != (dwThreadId == 0) || (idHook != WH_KEYBOARD && idHook != WH_KEYBOARD_LL))
                return Kernel32.Fail(Kernel32.ERROR_INVALID_PARAMETER, IntPtr.Zero);
            var handle = (IntPtr)(_nextHook += 4);
            Hooks.Add(handle, new Hook { Type = idHook, ThreadId = dwThreadId, Proc = lpfn });
            return handle;
        }

        public static bool UnhookWindowsHookEx(IntPtr hhk) => Hooks.Remove(hhk) || Kernel32.Fail(Kernel32.ERROR_INVALID_HANDLE, false);

        /// <summary>Hooks are called one after another by Keyboard.Press, so the next one needs no call here.</summary>
        public static IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam) => IntPtr.Zero;

        /// <summary>Whether the key is down now: the high bit set.</summary>
        public static short GetAsyncKeyState(int vKey) => Keyboard.Down.Contains((Keys)vKey) ? unchecked((short)0x8000) : (short)0;
    }

    public static class Keyboard
    {
        internal static readonly HashSet<Keys> Down = new HashSet<Keys>();

        /// <summary>Presses and lets go of a key with the modifiers in keyData (Keys.Control | Keys.F1).</summary>
        public static void Press(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            var modifiers = new[] { (Keys.Control, Keys.ControlKey, User32.MOD_CONTROL), (Keys.Shift, Keys.ShiftKey, User32.MOD_SHIFT), (Keys.Alt, Keys.Menu, User32.MOD_ALT) }
                .Where(m => (keyData & m.Item1) != 0).ToArray();
            foreach (var m in modifiers) Down.Add(m.Item2);
            Down.Add(key);
            try
            {
                uint mods = (uint)modifiers.Sum(m => m.Item3);
                foreach (var hotkey in User32.Hotkeys.Where(h => h.Modifiers == mods && h.Key == (uint)key).ToArray())
                    Deliver(hotkey.Window, User32.WM_HOTKEY, (IntPtr)hotkey.Id, (IntPtr)(((int)key << 16) | (int)mods));
                Hook(key, true);
            }
            finally
            {
                Down.Remove(key);
                Hook(key, false);
                foreach (var m in modifiers) Down.Remove(m.Item2);
            }
        }

        private static void Hook(Keys key, bool down)
        {
            IntPtr data = Marshal.AllocHGlobal(24);
            try
            {
                // KBDLLHOOKSTRUCT: vkCode, scanCode, flags (0x80 on release), time, extra info.
                Marshal.WriteInt32(data, 0, (int)key);
                Marshal.WriteInt32(data, 4, 0);
                Marshal.WriteInt32(data, 8, down ? 0 : 0x80);
                Marshal.WriteInt64(data, 16, 0);
                foreach (var hook in User32.Hooks.Values.ToArray())
                {
                    if (hook.Type == User32.WH_KEYBOARD_LL)
                        hook.Proc(0, (IntPtr)(down ? User32.WM_KEYDOWN : User32.WM_KEYUP), data);
                    else if (StandInProcess.ByThread(hook.ThreadId) != null)
                        // Thread hook: the key in wParam; lParam has a repeat count of 1 and bit 31 set on release.
                        hook.Proc(0, (IntPtr)(int)key, (IntPtr)(down ? 1 : unchecked((int)0xC0000001)));
                }
            }
            finally
            {
                Marshal.FreeHGlobal(data);
            }
        }

        /// <summary>Hands a message to the window procedure of the window with this handle.</summary>
        private static void Deliver(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            Control window = Control.FromHandle(hWnd);
            if (window == null) return;
            var message = Message.Create(hWnd, msg, wParam, lParam);
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { message });
        }
    }
}
