/*
 * Numeric up-down bound to a property of the panel's bound object, built with no margin only when
 * the panel has a binding and placed in a caption row by AssignControl.
 */
using System.Windows.Forms;
using Mapping;
using Resources;

namespace App.Bindings;

public class NumericField : DataField
{
    public NumericUpDown NumericUpDown => Control as NumericUpDown;

    public NumericField(string fieldName, string labelText)
        : base(fieldName, labelText) 
    {
    }

    internal override void SetContext(WidgetPanel panel)
    {
        base.SetContext(panel);
        if (Binding == null)
            return;

        var numericUpDown = new NumericUpDown { Margin = Padding.Empty };
        numericUpDown.DataBindings.Add(StringTable.GetString25(), Binding.GetBoundObject(), base.GetFieldName());
        AssignControl(numericUpDown);
    }
}
