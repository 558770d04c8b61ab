/*
 * The feature toggles of a LayoutBuilder window: the items it shows, kept by name, in the memory of
 * the process the tool runs in, which counts as attached while the manager is enabled. A click on an
 * item's check box reaches OnCheckChanged, which sets the item checked or not. NamedItem is one
 * toggle; a DataItem has LinkedItem children shown after it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Native;

namespace App.Bindings
{
    public class ItemManager : KernelMemoryAccessor
    {
        private readonly Dictionary<string, NamedItem> items = new Dictionary<string, NamedItem>();

        private bool isEnabled = true;

        public void SetIsEnabled(bool enabled) => isEnabled = enabled;

        public override bool TryAttach() => isEnabled;

        public void AddItem(NamedItem item) => items[item.Name] = item;

        public void OnCheckChanged(object sender, EventArgs e)
        {
            if (sender is CheckBox box && box.Tag is string name && items.TryGetValue(name, out NamedItem item))
            {
                item.SetChecked(box.Checked);
            }
        }
    }

    public class NamedItem
    {
        private readonly string caption;
        private readonly string hint;
        private readonly bool isRequired;
        private bool isChecked;
        private CheckBox checkBox;

        public NamedItem(string name, string caption, string hint = null, bool isRequired = false)
        {
            Name = name;
            this.caption = caption;
            this.hint = hint;
            this.isRequired = isRequired;
        }

        public string Name { get; }

        public string GetCaption() => caption;

        public string GetHint() => hint;

        /// <summary>A required item is always on and gets no check box</summary>
        public bool GetIsRequired() => isRequired;

        public bool GetChecked() => isChecked;

        public void SetChecked(bool on) => isChecked = on;

        public CheckBox GetCheckBox() => checkBox;

        public void SetCheckBox(CheckBox box) => checkBox = box;
    }

    public class DataItem : NamedItem
    {
        public DataItem(string name, string caption, string hint = null, bool isRequired = false, params LinkedItem[] children) : base(name, caption, hint, isRequired)
        {
            Children = children;
        }

        public LinkedItem[] Children { get; }
    }

    public class LinkedItem : NamedItem
    {
        public LinkedItem(string name, string caption, string hint = null, bool isRequired = false) : base(name, caption, hint, isRequired)
        {
        }
    }
}
