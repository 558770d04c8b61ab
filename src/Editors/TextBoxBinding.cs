/*
 * Text field binding: a fixed-size TextBox whose text is bound to the model. Its ReadOnly flag
 * serves as the field's locked state.
 */
using App.Bindings;
using Resources;
using System.Windows.Forms;

namespace Editors
{
    public class TextBoxBinding : BoundControlBase
    {
        public TextBox TextBox
        {
            get
            {
                return (TextBox)Control();
            }
        }

        public TextBoxBinding(string label = null, string labelText = null)
        {
            SetTexts(label, labelText);
            // Names the control property that the base binds in Arrange.
            SetControlProperty(StringTable.GetString434());
            SetControl(new TextBox
            {
                Margin = Padding.Empty,
                AutoSize = false
            });
            // Key presses go to the base's OnKeyDown handler.
            Control().KeyDown += new KeyEventHandler(OnKeyDown);
        }

        public override bool ShowsButtons()
        {
            return TextBox.ReadOnly;
        }

        public override void SetReadOnly(bool value)
        {
            TextBox.ReadOnly = value;
        }

        public override object GetValue()
        {
            return TextBox.Text;
        }

        public override void LoadValue(object data)
        {
            // A null value clears the text instead of throwing; other values are shown through
            // ToString.
            TextBox.Text = ((data != null) ? data.ToString() : null);
        }
    }
}
