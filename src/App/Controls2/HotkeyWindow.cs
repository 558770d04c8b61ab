/*
 * The hidden window that receives the registered hotkeys (WM_HOTKEY) of HotkeyRegistry. ConfigForm
 * makes it an owned window of the trainer's form, so it goes when that form closes.
 */
using System;
using System.Windows.Forms;

namespace App.Controls2
{
    public class HotkeyWindow : Form
    {
        private const int WM_HOTKEY = 0x0312;

        /// <summary>Raised with the id of the hotkey pressed</summary>
        public event Action<int> HotkeyPressed;

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_HOTKEY) HotkeyPressed?.Invoke((int)m.WParam);
            base.WndProc(ref m);
        }
    }
}
