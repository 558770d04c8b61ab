/*
 * Type tests shared by the binding code.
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
    }
}
