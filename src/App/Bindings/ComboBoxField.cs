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

    public new string[] GetContextTarget() => choices;

    public void SetChoices(string[] f) => choices = f;

    public ComboBoxField(string f, string g, string[] h)
        : base(f, g)
    {
        SetChoices(h);
    }

    internal override void SetContext(WidgetPanel f)
    {
        base.SetContext(f);
        if (Binding == null)
            return;

        // GetContextTarget here returns the choices, while BuildRow still reads the caption
        // through DataField's GetLabelText; the default ComboBox style also accepts typed
        // text.
        // Its own binding context makes the combo read its data source at once: Mono pushes a
        // binding when the control joins a form, before the combo has read its data source from
        // the form's context, and an index then fails as out of range.
        var g = new ComboBox { BindingContext = new BindingContext(), DataSource = GetContextTarget(), Margin = Padding.Empty };
        AssignControl(g);
        g.DataBindings.Add(StringTable.GetString435(), Binding.GetBoundObject(), base.GetFieldName());
    }
}
