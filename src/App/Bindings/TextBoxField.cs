/*
 * Text box bound to a property of the panel's bound object, created with no margin once the field
 * joins a panel that has a binding, and placed in a caption row by AssignControl.
 */
using System.Windows.Forms;
using Mapping;
using Resources;

namespace App.Bindings;

public class TextBoxField : DataField
{
    public TextBox TextBox => Control as TextBox;

    public TextBoxField(string fieldName, string labelText)
        : base(fieldName, labelText)
    {
    }

    internal override void SetContext(WidgetPanel panel)
    {
        base.SetContext(panel);
        if (Binding == null)
            return;

        var textBox = new TextBox { Margin = Padding.Empty };
        textBox.DataBindings.Add(StringTable.GetString434(), Binding.GetBoundObject(), base.GetFieldName());
        AssignControl(textBox);
    }
}
