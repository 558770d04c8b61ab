/*
 * Type and text tests shared by the binding code.
 */
using System;

namespace App.Codegen
{
    public static class GeneralExtensions
    {
        /// <summary>
        /// True when type is baseType, derives from it or implements it.
        /// </summary>
        public static bool IsSubtypeOf(Type type, Type baseType)
            => baseType.IsAssignableFrom(type);

        /// <summary>
        /// True when text starts with the character.
        /// </summary>
        public static bool StartsWithChar(string text, char character)
            => text.Length > 0 && text[0] == character;
    }
}
