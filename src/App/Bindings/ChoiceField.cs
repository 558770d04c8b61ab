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

    public ChoiceField(Type f, string g, object values, string label = null, object emptyValue = null) 
        : base(new PropertyFilter(f, g, FilterOperator.Initial, emptyValue, emptyValue, false), label) 
    {
        comboBox = new ComboBox { DataSource = new BindingSource { DataSource= values }, DropDownStyle = ComboBoxStyle.DropDownList };
        // For ObjectEntry lists, the value and display members come from the string table, so
        // SelectedValue is the entry's member rather than the entry; other lists yield the item
        // itself.
        if (values is IList<ObjectEntry>) {
            GetDescriptor().ValueMember = StringTable.GetString25();
            GetDescriptor().DisplayMember = StringTable.GetString24();
        }
    }
        
    public ComboBox GetDescriptor() => comboBox;

    public override void Render(LayoutContainer f)
    {
        RenderLabel(f);
        f.AddControl(GetDescriptor());
    }

    public override void UpdateFilter()
    {
        // Choosing the first entry sets the ignore flag to true and any other entry sets it to
        // false; the selected value is stored in both cases.
        base.GetFilter().SetIgnoreValue(GetDescriptor().SelectedIndex == 0);
        base.GetFilter().SetValue(GetDescriptor().SelectedValue);
    }
}
