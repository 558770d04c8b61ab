/*
 * Offers a property's ChoicesAttribute strings as the grid's standard values, and turns a picked
 * string back into its position in that list. Both directions find the attribute through the
 * property descriptor held by the context, so the choice lookup needs a context.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace App.Controls2
{
    public class ChoicesConverter : TypeConverter
    {
        public ChoicesAttribute GetChoicesAttribute(ITypeDescriptorContext context)
        {
            return context.PropertyDescriptor.Attributes.OfType<ChoicesAttribute>().FirstOrDefault();
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context == null)
            {
                return base.GetStandardValues(context);
            }

            ChoicesAttribute attribute = GetChoicesAttribute(context);
            if (attribute != null)
            {
                return new StandardValuesCollection(attribute.Choices);
            }

            // A property that uses this converter without a ChoicesAttribute is a setup error, so
            // this throws rather than offering an empty list.
            throw new InvalidOperationException(Resources.StringTable.GetString249());
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (context != null)
            {
                if (value is string text)
                {
                    ChoicesAttribute attribute = GetChoicesAttribute(context);
                    if (attribute != null)
                    {
                        // Returns the index, not the text. With choices {"Low","High"}, "High"
                        // gives 1, and a string not in the list gives -1.
                        return Array.IndexOf(attribute.Choices, text);
                    }
                }
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
