/*
 * Lists an enum's values paired with display text, using each member's DescriptionAttribute when
 * it has one and the member name otherwise.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace App.Controls2
{
    public static class EnumHelper
    {
        /// <summary>
        /// The order is that of Enum.GetValues, and a non-enum T makes that call throw.
        /// </summary>
        public static T[] GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>().ToArray();
        }

        public static Lib.ComponentModel.ValueItem<T>[] GetValueItems<T>() where T : struct, Enum
        {
            Type t = typeof(T);
            if (!t.IsEnum)
            {
                throw new InvalidOperationException(string.Format(Resources.StringTable.GetString250(), t));
            }

            T[] values = GetValues<T>();
            var result = new Lib.ComponentModel.ValueItem<T>[values.Length];

            for (int i = 0; i < values.Length; i++)
            {
                string name = values[i].ToString();

                // Looks the attribute up on the member's field by name. A value whose name has no
                // field gets null here and falls back to the name.
                string description = (t.GetField(name)?.GetCustomAttribute(typeof(DescriptionAttribute), false) as DescriptionAttribute)?.Description;

                result[i] = new Lib.ComponentModel.ValueItem<T>(values[i], description ?? name);
            }

            return result;
        }
    }
}
