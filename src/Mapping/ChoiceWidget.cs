/*
 * Filter drop-down for one table column that turns the selected choice into filter expression
 * text. The text is built from the column name, fixed string-table pieces and the chosen value.
 * Render places the caption and combo box in a layout, and BuildValue is read later when the
 * filter is applied.
 */
using System.Data;
using System.Windows.Forms;
using Annotations;
using App.Codegen;
using App.Controls2;
using Resources;

namespace Mapping;

public class ChoiceWidget : ColumnBinding, IFilterEditor
{
    private readonly ComboBox comboBox;
    private string[] items;
    private bool isEmptyAllowed = false;

    public ChoiceWidget(DataTable table, string columnName, string[] choices, bool flipped = false) : base(table, columnName)
    {
        comboBox = new ComboBox() { DataSource = choices, DropDownStyle = ComboBoxStyle.DropDownList };
        SetItems(choices);
        SetIsEmptyAllowed(false);
    }


    public ComboBox GetComboBox() => comboBox;

    public string[] GetItems() => items;

    public void SetItems(string[] value) => items = value;

    public bool IsEmptyAllowed() => isEmptyAllowed;

    public void SetIsEmptyAllowed(bool value) => isEmptyAllowed = value;

    public void Render(LayoutContainer panel)
    {
        AddLabelTo(panel);
        panel.AddControl(GetComboBox());
    }

    public string BuildValue()
    {
        // Index 0 yields null, so the first choice never produces an expression; with a string
        // array as data source, SelectedValue is the chosen string itself.
        if (GetComboBox().SelectedIndex == 0)
            return null;

        string value = GetComboBox().SelectedValue as string;

        // The base class's column flag picks the form; for text columns the widget's own flag,
        // false unless SetIsEmptyAllowed(true) is called, picks between the two string-table
        // pairs.
        if (base.IsTextColumn())
        {
                if (IsEmptyAllowed())
                    return base.GetColumnName() + StringTable.GetString358() + value + StringTable.GetString359();
                else
                    return base.GetColumnName() + StringTable.GetString356() + value + StringTable.GetString357();
            
        } else
        {
            
                return base.GetColumnName() + StringTable.GetString360() + value;
        }
    }
}
