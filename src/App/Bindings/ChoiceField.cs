/*
 * Drop-down filter field. The combo box lists the given values, and UpdateFilter copies the selection
 * into a PropertyFilter that starts in the Initial stage with emptyValue.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Annotations;
using App.Controls2;
using Mapping;
using Resources;

namespace App.Bindings;

public class ChoiceField : LabeledField
{
    private readonly ComboBox comboBox;

    public ChoiceField(Type type, string propertyName, object values, string label = null, object emptyValue = null) 
        : base(new PropertyFilter(type, propertyName, FilterOperator.Initial, emptyValue, emptyValue, false), label) 
    {
        comboBox = new ComboBox { DataSource = new BindingSource { DataSource= values }, DropDownStyle = ComboBoxStyle.DropDownList };
        // For ObjectEntry lists, the value and display members come from the string table, so
        // SelectedValue is the entry's member rather than the entry; other lists yield the item
        // itself.
        if (values is IList<ObjectEntry>) {
            GetComboBox().ValueMember = StringTable.GetString25();
            GetComboBox().DisplayMember = StringTable.GetString24();
        }
    }
        
    public ComboBox GetComboBox() => comboBox;

    public override void Render(LayoutContainer container)
    {
        RenderLabel(container);
        container.AddControl(GetComboBox());
    }

    public override void UpdateFilter()
    {
        // Choosing the first entry sets the ignore flag to true and any other entry sets it to
        // false; the selected value is stored in both cases.
        base.GetFilter().SetIgnoreValue(GetComboBox().SelectedIndex == 0);
        base.GetFilter().SetValue(GetComboBox().SelectedValue);
    }
}
