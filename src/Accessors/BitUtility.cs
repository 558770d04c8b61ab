/*
 * Conversions between integer types and enums or other integers, bit for bit, and between values
 * or arrays and their bytes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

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
        /// <summary>The integer size in bits (8, 16, 32 or 64) that holds the given number of bits.</summary>
        public static int IntegerBitsFor(int bits) => bits <= 8 ? 8 : bits <= 16 ? 16 : bits <= 32 ? 32 : 64;

        /// <summary>A reference to the first byte of a value.</summary>
        public static ref byte FirstByte<T>(ref T value) => ref Unsafe.As<T, byte>(ref value);

        /// <summary>A reference to the first byte of an array's elements (a null reference when empty).</summary>
        public static ref byte FirstElementByte<T>(T[] array) where T : struct => ref MemoryMarshal.GetReference(MemoryMarshal.AsBytes(array.AsSpan()));

        /// <summary>The bytes of a value held on the stack (a local or parameter).</summary>
        public static unsafe Span<byte> AsBytes<T>(ref T value) where T : struct => new Span<byte>(Unsafe.AsPointer(ref value), Unsafe.SizeOf<T>());

        /// <summary>Marshals bytes to a boxed value of the given type.</summary>
        public static unsafe object FromBytes(byte[] bytes, Type type)
        {
            fixed (byte* p = bytes)
                return Marshal.PtrToStructure((IntPtr)p, type);
        }

        /// <summary>Marshals a value into the buffer, or into a new one of its size when null.</summary>
        public static unsafe byte[] ToBytes(object obj, byte[] buffer)
        {
            buffer ??= new byte[Marshal.SizeOf(obj)];
            fixed (byte* p = buffer)
                Marshal.StructureToPtr(obj, (IntPtr)p, false);
            return buffer;
        }
    }
}
