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

    public new bool GetContextTarget() => fillRow;

    public void SetFillRow(bool f) => fillRow = f;

    public CheckBoxField(string f, string g, bool h = true)
        : base(f, g) 
    {
        SetFillRow(h);
    }

    internal override void SetContext(WidgetPanel f)
    {
        base.SetContext(f);
        if (Binding == null)
            return;

        var g = new CheckBox();
        g.DataBindings.Add(StringTable.GetString433(), Binding.GetBoundObject(), base.GetFieldName());
        // GetContextTarget here is this class's fillRow flag, true by default: the box then goes
        // straight into the panel's layout with no caption row, while false builds a captioned row
        // through AssignControl.
        if (GetContextTarget())
        {
            AttachControl(g);
            return;
        }
        AssignControl(g);
    }
}
