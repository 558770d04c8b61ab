/*
 * Free-text filter field: a text box whose text becomes the value of a PropertyFilter created in
 * the Stopped stage.
 */
using System;
using System.Windows.Forms;
using Annotations;
using App.Controls2;
using Mapping;
using Resources;

namespace App.Bindings;

public class TextField : LabeledField
{
    private readonly TextBox textBox;

    public TextField(Type type, string propertyName, string label = null) 
        : base(new PropertyFilter(type, propertyName, FilterOperator.Stopped, StringTable.GetString12(), StringTable.GetString12(), false), label) 
    {
        textBox = new TextBox();
    }

    public TextBox GetTextBox() => textBox;

    public override void Render(LayoutContainer container)
    {
        RenderLabel(container);
        container.AddControl(GetTextBox());
    }

    /// <summary>
    /// GetFilter is the PropertyFilter and GetTextBox is the text box; an empty box
    /// still writes an empty string into the filter.
    /// </summary>
    public override void UpdateFilter() => base.GetFilter().SetValue(GetTextBox().Text);
}
