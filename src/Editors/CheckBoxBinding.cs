/*
 * Checkbox field binding that shows locking by disabling the box. When the flag set through
 * SetApplyOnChange is on, each change of the check calls TryCancel at once. If that throws, the check is
 * reverted and the error rethrown.
 */
using App.Bindings;
using Resources;
using System;
using System.Windows.Forms;

namespace Editors
{
    public class CheckBoxBinding : BoundControlBase
    {
        /// <summary>
        /// Set through SetApplyOnChange and read through AppliesOnChange. It is false by default,
        /// so OnCheckedChanged does nothing until it is turned on.
        /// </summary>
        private bool _applyOnChange;

        /// <summary>
        /// True while the handler runs, so the CheckedChanged raised by the revert below returns
        /// early instead of recursing.
        /// </summary>
        private bool _updating;

        public bool AppliesOnChange()
        {
            return _applyOnChange;
        }

        public void SetApplyOnChange(bool value)
        {
            _applyOnChange = value;
        }

        public CheckBox CheckBox
        {
            get
            {
                return (CheckBox)Control();
            }
        }

        public CheckBoxBinding(string label = null, string labelText = null)
        {
            SetTexts(label, labelText);
            SetControlProperty(StringTable.GetString433());
            CheckBox checkBox = new CheckBox();
            checkBox.CheckedChanged += new EventHandler(OnCheckedChanged);
            SetControl(checkBox);
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            if (!AppliesOnChange() || _updating)
            {
                return;
            }
            _updating = true;
            try
            {
                TryCancel();
            }
            catch (Exception)
            {
                // Flips the box back to its previous state before rethrowing; the guard is still
                // set, so this change does not reach TryCancel. It is cleared afterwards.
                CheckBox.Checked = !CheckBox.Checked;
                _updating = false;
                throw;
            }
            _updating = false;
        }

        /// <summary>
        /// Runs the base Cancel only while the box is checked; an unchecked box does nothing here.
        /// </summary>
        public override void Cancel()
        {
            if (CheckBox.Checked)
            {
                base.Cancel();
            }
        }

        public override object GetValue()
        {
            return CheckBox.Checked;
        }

        public override void LoadValue(object data)
        {
            // Any convertible value works, for example 1 becomes true and 0 becomes false.
            CheckBox.Checked = (bool)Convert.ChangeType(data, typeof(bool));
        }

        public override bool ShowsButtons()
        {
            return !CheckBox.Enabled;
        }

        public override void SetReadOnly(bool value)
        {
            // Locking disables the box because CheckBox has no ReadOnly property; ShowsButtons
            // reads the same state back as !Enabled.
            CheckBox.Enabled = !value;
        }
    }
}
