/*
 * A hotkey entry of a trainer window: its label, its key with modifiers and the action the key runs.
 * ConfigForm registers GetKeyCode() (the key) with GetModifiers() and GetAction() with its hotkey
 * manager IHotkeyManager, and lists GetLabel() with GetKeys() in its hotkey summary.
 */
using System;
using System.Windows.Forms;

namespace App.Controls2
{
    public class Hotkey
    {
        private readonly string label;
        private readonly Keys keys;
        private readonly Action action;

        public Hotkey(string label, Keys keys, Action action)
        {
            this.label = label;
            this.keys = keys;
            this.action = action;
        }

        /// <summary>The label</summary>
        public string GetLabel() => label;

        /// <summary>The key without its modifiers</summary>
        public Keys GetKeyCode() => keys & Keys.KeyCode;

        /// <summary>The modifiers</summary>
        public Keys GetModifiers() => keys & Keys.Modifiers;

        /// <summary>The action the key runs</summary>
        public Action GetAction() => action;

        /// <summary>The key with its modifiers</summary>
        public Keys GetKeys() => keys;
    }
}
