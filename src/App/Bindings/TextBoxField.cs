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

    public TextBoxField(string f, string g)
        : base(f, g)
    {
    }

    internal override void SetContext(WidgetPanel f)
    {
        base.SetContext(f);
        if (Binding == null)
            return;

        var g = new TextBox { Margin = Padding.Empty };
        g.DataBindings.Add(StringTable.GetString434(), Binding.GetBoundObject(), base.GetFieldName());
        AssignControl(g);
    }
}
