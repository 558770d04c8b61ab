/*
 * Drop-down bound to a property of the panel's bound object and filled from a fixed list of
 * choices.
 */
using System.Windows.Forms;
using Mapping;
using Resources;

namespace App.Bindings;

public class ComboBoxField : DataField
{
    private string[] choices;

    public ComboBox ComboBox => Control as ComboBox;

    public string[] GetChoices() => choices;

    public void SetChoices(string[] list) => choices = list;

    public ComboBoxField(string fieldName, string labelText, string[] choices)
        : base(fieldName, labelText)
    {
        SetChoices(choices);
    }

    internal override void SetContext(WidgetPanel panel)
    {
        base.SetContext(panel);
        if (Binding == null)
            return;

        // GetChoices here returns the choices, while BuildRow still reads the caption
        // through DataField's GetLabelText; the default ComboBox style also accepts typed
        // text.
        // Its own binding context makes the combo read its data source at once: Mono pushes a
        // binding when the control joins a form, before the combo has read its data source from
        // the form's context, and an index then fails as out of range.
        var comboBox = new ComboBox { BindingContext = new BindingContext(), DataSource = GetChoices(), Margin = Padding.Empty };
        AssignControl(comboBox);
        comboBox.DataBindings.Add(StringTable.GetString435(), Binding.GetBoundObject(), base.GetFieldName());
    }
}
