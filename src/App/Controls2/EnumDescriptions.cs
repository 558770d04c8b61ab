/*
 * Turns enum values into display text, and back again, for property grids. GetDescription maps a
 * named value to its DescriptionAttribute text. It splits an unnamed flags combination into its
 * set members and joins their texts, and it caches each text it finds in one shared dictionary.
 * DescriptionEnumConverter uses it for display, and when parsing it matches member descriptions
 * before member names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace App.Controls2
{
    public static class EnumDescriptions
    {
        /// <summary>
        /// enumType only chooses where names and fields are looked up. The cache and the flag split
        /// still use the value itself and its runtime type.
        /// </summary>
        public static string GetDescription(Enum value, Type enumType = null)
        {
            if (enumType == null)
            {
                enumType = value.GetType();
            }

            if (descriptionCache.TryGetValue(value, out string result))
            {
                return result;
            }

            // Enum.GetName returns null for a value that is not a single member. For example, with
            // A=1 and B=2 the value 3 takes the flags branch and yields both descriptions joined
            // by the resource separator.
            string name = Enum.GetName(enumType, value);
            if (name == null)
            {
                string flagsText = string.Join(Resources.StringTable.GetString224(), from e in GetFlags(value)
                                                                                 select GetDescription(e, null));
                // An empty join, as for 0 when no member is zero, is not cached and falls through
                // to ToString.
                if (!string.IsNullOrEmpty(flagsText))
                {
                    descriptionCache[value] = flagsText;

                    return flagsText;
                }
            }
            else
            {
                var descriptionAttribute = enumType.GetField(name).GetCustomAttribute(typeof(DescriptionAttribute)) as DescriptionAttribute;
                if (descriptionAttribute != null)
                {
                    descriptionCache[value] = descriptionAttribute.Description;
                    return descriptionAttribute.Description;
                }
            }

            return value.ToString();
        }

        public static IEnumerable<Enum> GetFlags(Enum value)
        {
            // Zero-valued members are left out because HasFlag is true for zero on every value.
            return from Enum e in Enum.GetValues(value.GetType())
                   where value.HasFlag(e) && Convert.ToInt32(e) != 0
                   select e;
        }

        public static readonly Dictionary<Enum, string> descriptionCache = new Dictionary<Enum, string>();
    }

    public class DescriptionEnumConverter : EnumConverter
    {
        private readonly Type enumType;

        public DescriptionEnumConverter(Type type) : base(type)
        {
            enumType = type;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, global::System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value is Enum enumValue)
            {
                return EnumDescriptions.GetDescription(enumValue, enumType);
            }

            if (value == null)
            {
                return null;
            }

            return value.ToString();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        /// <summary>
        /// Expects a string value. Descriptions are checked first, so text equal to a member's
        /// description maps to that member even if another member has that name.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, global::System.Globalization.CultureInfo culture, object value)
        {
            foreach (var field in enumType.GetFields())
            {
                var descriptionAttribute = field.GetCustomAttribute(typeof(DescriptionAttribute)) as DescriptionAttribute;
                if (descriptionAttribute != null && (string)value == descriptionAttribute.Description)
                {
                    return Enum.Parse(enumType, field.Name);
                }
            }

            return Enum.Parse(enumType, (string)value);
        }
    }
}
