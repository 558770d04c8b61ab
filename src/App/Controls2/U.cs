/*
 * A hotkey entry of a trainer window: its label, its key with modifiers and the action the key runs.
 * ConfigForm registers b() (the key) with B() (its modifiers) and C() (the action) with its hotkey
 * manager Z, and lists a() with D() in its hotkey summary.
 */
using System;
using System.Windows.Forms;

namespace App.Controls2
{
    public class U
    {
        private readonly string label;
        private readonly Keys keys;
        private readonly Action action;

        public U(string label, Keys keys, Action action)
        {
            this.label = label;
            this.keys = keys;
            this.action = action;
        }

        /// <summary>The label</summary>
        public string a() => label;

        /// <summary>The key without its modifiers</summary>
        public Keys b() => keys & Keys.KeyCode;

        /// <summary>The modifiers</summary>
        public Keys B() => keys & Keys.Modifiers;

        /// <summary>The action the key runs</summary>
        public Action C() => action;

        /// <summary>The key with its modifiers</summary>
        public Keys D() => keys;
    }
}
