/*
 * A hotkey manager of ConfigForm.SetupHotkeys: HotkeyRegistry, HotkeyFilter or LowLevelKeyboardHook.
 */
using System;
using System.Windows.Forms;

namespace App.Controls2
{
    public interface IHotkeyManager
    {
        /// <summary>Runs action when key is pressed with modifiers</summary>
        void AddHotkey(Keys modifiers, Keys key, Action action);
    }
}
