/*
 * Check box bound to a property of the panel's bound object; it is created only once the field
 * joins a panel that has a binding.
 */
using System.Windows.Forms;
using Mapping;
using Resources;

namespace App.Bindings;

public class CheckBoxField : DataField
{
    private bool fillRow;

    public CheckBox CheckBox => Control as CheckBox;

    public bool GetFillRow() => fillRow;

    public void SetFillRow(bool fill) => fillRow = fill;

    public CheckBoxField(string fieldName, string labelText, bool fillRow = true)
        : base(fieldName, labelText) 
    {
        SetFillRow(fillRow);
    }

    internal override void SetContext(WidgetPanel panel)
    {
        base.SetContext(panel);
        if (Binding == null)
            return;

        var checkBox = new CheckBox();
        checkBox.DataBindings.Add(StringTable.GetString433(), Binding.GetBoundObject(), base.GetFieldName());
        // GetFillRow here is this class's fillRow flag, true by default: the box then goes
        // straight into the panel's layout with no caption row, while false builds a captioned row
        // through AssignControl.
        if (GetFillRow())
        {
            AttachControl(checkBox);
            return;
        }
        AssignControl(checkBox);
    }
}
