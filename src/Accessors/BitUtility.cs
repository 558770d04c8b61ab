/*
 * Conversions between integer types and enums or other integers, bit for bit.
 */
using System;

namespace Accessors
{
    public static class BitUtility
    {
        /// <summary>
        /// Converts an integer value to TTo, an integer type or an enum; out-of-range values wrap
        /// instead of throwing.
        /// </summary>
        public static TTo Cast<TFrom, TTo>(TFrom value) where TFrom : IConvertible
        {
            Type target = typeof(TTo).IsEnum ? Enum.GetUnderlyingType(typeof(TTo)) : typeof(TTo);
            object converted = unchecked(Type.GetTypeCode(target) switch
            {
                TypeCode.SByte => (object)(sbyte)value.ToInt64(null),
                TypeCode.Byte => (byte)value.ToInt64(null),
                TypeCode.Int16 => (short)value.ToInt64(null),
                TypeCode.UInt16 => (ushort)value.ToInt64(null),
                TypeCode.Int32 => (int)value.ToInt64(null),
                TypeCode.UInt32 => (uint)value.ToInt64(null),
                TypeCode.Int64 => value.ToInt64(null),
                TypeCode.UInt64 => value.ToUInt64(null),
                _ => Convert.ChangeType(value, target),
            });
            return typeof(TTo).IsEnum ? (TTo)Enum.ToObject(typeof(TTo), converted) : (TTo)converted;
        }
    }
}
