/*
 * Text field that shows bound values through Helpers.ToFormattedString and turns typed text back
 * into the property's type with Helpers.ParseHex.
 */
using Utilities;
using System;
using System.Windows.Forms;

namespace Editors
{
    public class FormattedTextBoxBinding : TextBoxBinding
    {
        public FormattedTextBoxBinding(string label = null, string labelText = null)
            : base(label, labelText)
        {
        }

        protected override void Arrange()
        {
            base.Arrange();
            // Must follow base.Arrange, which adds the binding that is looked up here by property
            // name.
            Binding binding = Control().DataBindings[GetControlProperty()];
            binding.Format += new ConvertEventHandler(FormatValue);
            binding.Parse += new ConvertEventHandler(ParseValue);
        }

        private void FormatValue(object sender, ConvertEventArgs e)
        {
            // The cast requires the bound value to implement IFormattable.
            e.Value = Helpers.ToFormattedString((IFormattable)e.Value);
        }

        private void ParseValue(object sender, ConvertEventArgs e)
        {
            try
            {
                // If parsing throws, the error is logged and e.Value is left as the typed string.
                e.Value = Helpers.ParseHex((string)e.Value, e.DesiredType);
            }
            catch (Exception ex)
            {
                ConsoleLog.Error(ex);
            }
        }
    }
}
