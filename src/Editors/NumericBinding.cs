/*
 * Number field binding: a NumericUpDown that passes values as decimal, with ReadOnly as the locked
 * state; a locked box is also disabled, so neither typing nor stepping changes it.
 */
using App.Bindings;
using Resources;
using System;
using System.Windows.Forms;

namespace Editors
{
    public class NumericBinding : BoundControlBase
    {
        public NumericUpDown NumericBox
        {
            get
            {
                return (NumericUpDown)Control();
            }
        }

        public NumericBinding(string label = null, string labelText = null)
        {
            SetTexts(label, labelText);
            SetControlProperty(StringTable.GetString25());
            SetControl(new NumericUpDown
            {
                AutoSize = false,
                Margin = Padding.Empty,
                Minimum = int.MinValue,
                Maximum = int.MaxValue
            });
            Control().KeyDown += new KeyEventHandler(OnKeyDown);
        }

        public override bool ShowsButtons()
        {
            return NumericBox.ReadOnly;
        }

        public override void SetReadOnly(bool value)
        {
            NumericBox.ReadOnly = value;
            // ReadOnly only stops typing; the spin buttons and arrow keys still step the value,
            // so a locked box is disabled as well.
            NumericBox.Enabled = !value;
        }

        public override object GetValue()
        {
            // Always a decimal, whatever numeric type the model member has.
            return NumericBox.Value;
        }

        public override void LoadValue(object data)
        {
            // Convert.ChangeType accepts any convertible value, so a byte 5 becomes 5m and a
            // string "12" becomes 12m.
            NumericBox.Value = (decimal)Convert.ChangeType(data, typeof(decimal));
        }
    }
}
