/*
 * Reads and writes memory through MemoryAccessor, whose abstract ReadRaw and WriteRaw copy a given
 * number of bytes between an address and a referenced byte; every number, pointer, struct, array
 * and string helper computes a size and target and funnels into those two. PrimitiveMarshaller
 * sends the sized-integer, generic-value and struct paths through virtual byte-span hooks, and
 * ByteOrderReverser overrides those hooks and the array methods to reverse each element's bytes,
 * so the same calls yield the opposite byte order. Pointer chains are followed by repeated pointer
 * reads plus offsets. The accessor classes put getter and setter delegates behind IValueAccessor,
 * optionally passing a stored name to each call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Accessors;
using Native;
using Resources;
using Utilities;

namespace App.Controls
{
    /// <summary>
    /// Adapts a getter and setter delegate pair to IValueAccessor; neither delegate is checked for
    /// null, so a missing one fails only when Read or Write invokes it.
    /// </summary>
    public class DelegateValueAccessor<T> : IValueAccessor<T>
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;

        public DelegateValueAccessor(Func<T> getter, Action<T> setter)
        {
            _getter = getter;
            _setter = setter;
        }

        public Func<T> GetterFunc => _getter;
        public Action<T> SetterAction => _setter;

        public T Read() => GetterFunc();

        public void Write(T value) => SetterAction(value);
    }
    
    public class ObjectDelegateAccessor : DelegateValueAccessor<object>
    {
        public ObjectDelegateAccessor(Func<object> getter, Action<object> setter) : base(getter, setter)
        {
        }
        
        /// <summary>
        /// Wraps a typed accessor as an accessor of <see cref="object"/>; null values are not written.
        /// </summary>
        public static ObjectDelegateAccessor Create<T>(IValueAccessor<T> accessor)
        {
            return new ObjectDelegateAccessor(() => accessor.Read(), o =>
            {
                if (o != null)
                {
                    // For a value type T this unboxes, so a boxed value of any other type, even a
                    // convertible one such as a boxed int for T long, throws InvalidCastException.
                    accessor.Write((T) o);
                }
            });
        }
    }
    
    /// <summary>
    /// Each getter and setter call receives the stored name as its key, so one delegate pair can
    /// serve many named values; SetName redirects all later Read and Write calls to the new
    /// key.
    /// </summary>
    public class NamedAccessor<T> : IValueAccessor<T>
    {
        private readonly Func<string, T> _getter;
        private readonly Action<string, T> _setter;
        private string _name;
        
        public NamedAccessor(string name, Func<string, T> getter, Action<string, T> setter)
        {
            SetName(name);
            _getter = getter;
            _setter = setter;
        }

        public Func<string, T> ValueGetterFunc => _getter;

        public Action<string, T> ValueSetterAction => _setter;

        public string GetName() => _name;

        public void SetName(string value) => _name = value;

        public T Read() => ValueGetterFunc(GetName());

        public void Write(T value) => ValueSetterAction(GetName(), value);
    }


    public class NamedObjectAccessor : NamedAccessor<object>
    {
        public NamedObjectAccessor(string name, Func<string, object> getter, Action<string, object> setter) : base(name, getter, setter)
        {
        }
    }
	
    /// <summary>
    /// Because PrimitiveMarshaller routes ReadAs, WriteAs and WriteStruct through the span hooks
    /// overridden here, every fixed-size value comes out swapped, e.g. memory bytes 12 34 56 78
    /// read as an int give the bytes 78 56 34 12.
    /// </summary>
    public abstract class ByteOrderReverser<T> : PrimitiveMarshaller<T> where T : MemoryAccessor
    {
        #region Protected methods

        #region R/W LE/BE

        protected override bool ReadSpan(IntPtr addr, Span<byte> buff, int len = 0)
        {
            // No reversal happens when the base read fails.
            if (!base.ReadSpan(addr, buff, len))
            {
                return false;
            }

            // Only the first len bytes were filled, so only they are reversed; len 0, or len at
            // least the buffer length, reverses the whole span.
            if (len > 0 && len < buff.Length)
            {
                buff = buff.Slice(0, len);
            }

            buff.Reverse();
            return true;
        }

        protected override bool WriteSpan(IntPtr addr, ReadOnlySpan<byte> buff, int len = 0)
        {
            if (len > 0 && len < buff.Length)
            {
                buff = buff.Slice(0, len);
            }

            // Reverses a copy because the caller's read-only data must keep its original order.
            Span<byte> r = new byte[buff.Length];
            buff.CopyTo(r);
            r.Reverse();
            return base.WriteSpan(addr, (ReadOnlySpan<byte>) r, len);
        }

        public override TArray[]? ReadArray<TArray>(IntPtr addr, TArray[]? array, int len = 0)
        {
            // A null result means the read failed, and an empty array has nothing to swap.
            array = base.ReadArray(addr, array, len);
            if (array == null || array.Length == 0)
            {
                return array;
            }

            // Single-byte elements have no byte order, so byte arrays, and thus strings and
            // structures read through ReadBytesInto, pass through unchanged.
            int size = Unsafe.SizeOf<TArray>();
            if (size <= 1)
            {
                return array;
            }

            Span<byte> bytes = MemoryMarshal.AsBytes<TArray>((Span<TArray>) array);
            // Only the first len elements were read, so only they are swapped.
            if (len > 0 && len < array.Length)
            {
                bytes = bytes.Slice(0, len * size);
            }
            // Each slice is one element of size bytes reversed in place; e.g. two shorts stored as
            // 01 02 03 04 become 02 01 04 03.
            for (int i = 0; i < bytes.Length; i += size)
            {
                bytes.Slice(i, size).Reverse();
            }

            return array;
        }

        public override bool WriteArray<TArray>(IntPtr addr, TArray[] array, int len = 0)
        {
            if (len == 0 || len > array.Length)
            {
                len = array.Length;
            }

            // Only an empty array reaches here with len 0; it is rejected before any copy.
            if (len == 0)
            {
                return false;
            }

            var size = Unsafe.SizeOf<TArray>();
            // Copies the first len elements into a separate byte buffer so swapping leaves the
            // caller's array untouched.
            var bytes = new byte[size * len];
            Unsafe.CopyBlock(ref bytes[0], ref BitUtility.FirstElementByte<TArray>(array), (uint) bytes.Length);

            for (var i = 0; i < bytes.Length; i += size)
            {
                Array.Reverse(bytes, i, size);
            }

            // The swapped buffer is written as plain bytes; 0 writes all of it.
            return base.WriteArray<byte>(addr, bytes, 0);
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// By default the span hooks move bytes unchanged; they exist so ByteOrderReverser can
    /// intercept every fixed-size read and write.
    /// </summary>
    public class PrimitiveMarshaller<T> : RemoteMemoryWrapper<T> where T : MemoryAccessor
    {
        #region Protected methods

        #region R/W LE/BE

        protected virtual bool ReadSpan(IntPtr addr, Span<byte> buff, int len = 0)
        {
            return ReadSpan<byte>(addr, buff, len);
        }

        protected virtual bool WriteSpan(IntPtr addr, ReadOnlySpan<byte> buff, int len = 0)
        {
            return WriteSpan<byte>(addr, buff, len);
        }

        #endregion
        
        #endregion

        #region R/W

        /// <summary>
        /// Reads size bytes as the matching signed type, so the result is sign-extended into the
        /// long, e.g. size 2 over bytes FF FF gives -1; sizes other than 1, 2, 4 and 8 throw
        /// NotSupportedException.
        /// </summary>
        public override long ReadLong(IntPtr addr, int size = 4)
        {
            return size switch
            {
                1 => ReadAs<sbyte>(addr),
                2 => ReadAs<short>(addr),
                4 => ReadAs<int>(addr),
                8 => ReadAs<long>(addr),
                _ => throw new NotSupportedException(StringTable.GetString202())
            };
        }

        /// <summary>
        /// Truncates value to size bytes by cast, e.g. 0x100000001 with size 4 writes the int 1;
        /// unsupported sizes throw.
        /// </summary>
        public override bool WriteLong(IntPtr addr, long value, int size = 4)
        {
            return size switch
            {
                1 => base.WriteAs<sbyte>(addr, (sbyte)value),
                2 => base.WriteAs<short>(addr, (short)value),
                4 => base.WriteAs<int>(addr, (int)value),
                8 => base.WriteAs<long>(addr, value),
                _ => throw new NotSupportedException(StringTable.GetString202())
            };
        }

        /// <summary>
        /// Fills value from memory through the virtual ReadSpan, so ReadAs and the sized read above
        /// pick up any reversal a subclass adds.
        /// </summary>
        public override bool ReadStruct<TValue>(IntPtr addr, ref TValue value)
        {
            return ReadSpan(addr, BitUtility.AsBytes<TValue>(ref value), 0);
        }

        /// <summary>
        /// WriteLong and WriteAs(addr, value) both end up here, so their bytes pass through the
        /// virtual WriteSpan.
        /// </summary>
        public override bool WriteStruct<TValue>(IntPtr addr, ref TValue value)
        {
            return WriteSpan(addr, (ReadOnlySpan<byte>) BitUtility.AsBytes<TValue>(ref value), 0);
        }
        #endregion
        
    }

    /// <summary>
    /// Every caller here passes the byte count to copy as the int argument of ReadRaw and WriteRaw;
    /// all other members only work out that count and the target reference.
    /// </summary>
    public abstract class MemoryAccessor
    {

        #region ABSTRACTS

        /// <summary>
        /// Read
        /// </summary>
        public abstract bool ReadRaw(IntPtr address, ref byte buffer, int count);

        /// <summary>
        /// Write
        /// </summary>
        public abstract bool WriteRaw(IntPtr address, ref byte buffer, int count);

        #endregion

        #region Misc

        /// <summary>
        /// Byte width used by ReadPointer and WritePointer.
        /// </summary>
        public virtual int GetPointerSize()
        {
            return IntPtr.Size;
        }

        public virtual bool TryAttach()
        {
            return false;
        }

        public virtual void Reset()
        {
        }

        #endregion

        #region Read

        /// <summary>
        /// Reads size bytes into a long that starts at 0; the ReadRaw result is not checked here.
        /// </summary>
        public virtual long ReadLong(IntPtr addr, int size = 4)
        {
            long rets = 0;
            ReadRaw(addr, ref BitUtility.FirstByte(ref rets), size);
            return rets;
        }

        public ulong ReadULong(IntPtr addr, int size = 4)
        {
            return (ulong) ReadLong(addr, size);
        }

        #endregion

        #region Write

        public virtual bool WriteLong(IntPtr addr, long value, int size = 4)
        {
            return WriteRaw(addr, ref BitUtility.FirstByte(ref value), size);
        }

        public bool WriteULong(IntPtr addr, ulong value, int size = 4)
        {
            return WriteLong(addr, (long) value, size);
        }

        #endregion

        #region Read

        /// <summary>
        /// Goes through the virtual sized read, so a subclass's sign handling or byte order also
        /// applies to pointers.
        /// </summary>
        public IntPtr ReadPointer(IntPtr addr)
        {
            return (IntPtr) (long) ReadULong(addr, GetPointerSize());
        }
        
        public bool WritePointer(IntPtr addr, IntPtr value)
        {
            return WriteULong(addr, (ulong) (long) value, GetPointerSize());
        }

        /// <summary>
        /// Adds offsets[0] to addr, then for each later offset dereferences and adds it, e.g.
        /// {0x10, 0x8} reads the pointer at addr+0x10 and returns it plus 0x8. One offset just
        /// returns addr plus it; an empty array throws IndexOutOfRangeException.
        /// </summary>
        public IntPtr ResolvePointerPath(IntPtr addr, int[] offsets)
        {
            if (offsets.Length == 2) {
                return ReadPointer(addr + offsets[0]) + offsets[1];
            }
			
            addr += offsets[0];
			
            for (int i = 1; i < offsets.Length; i++)
            {
                addr = ReadPointer(addr);
                // A null link stops the walk with IntPtr.Zero; the two-offset branch above adds
                // offsets[1] without this test.
                if (addr == IntPtr.Zero) {
                    return IntPtr.Zero;
                }
                addr += offsets[i];
            }

            return addr;
        }

        /// <summary>
        /// Generic read
        /// </summary>
        public virtual bool ReadStruct<TValue>(IntPtr addr, ref TValue value) where TValue : struct
        {
            // Uses the unmanaged size from Unsafe.SizeOf, which can differ from the marshalled
            // size used by ReadObject and ReadMarshalled.
            int size = Unsafe.SizeOf<TValue>();
            return ReadRaw(addr, ref BitUtility.FirstByte(ref value), size);
        }

        /// <summary>
        /// Calls the virtual ReadStruct, so subclass overrides decide how the bytes are read.
        /// </summary>
        public TValue ReadAs<TValue>(IntPtr addr) where TValue : struct
        {
            TValue rets = default;
            ReadStruct(addr, ref rets);
            return rets;
        }
        #endregion

        #region Write

        public virtual bool WriteStruct<TValue>(IntPtr addr, ref TValue value) where TValue : struct
        {
            int size = Unsafe.SizeOf<TValue>();
            return WriteRaw(addr, ref BitUtility.FirstByte(ref value), size);
        }

        public bool WriteAs<TValue>(IntPtr addr, TValue value) where TValue : struct
        {
            return WriteStruct(addr, ref value);
        }
        #endregion

        #region Read

        public object? ReadObject(IntPtr addr, Type type)
        {
            byte[] buff = new byte[Marshal.SizeOf(type)];
            ReadBytesInto(addr, buff, 0);
            return BitUtility.FromBytes(buff, type);
        }
        
        public void WriteObject(IntPtr addr, object obj)
        {
            WriteBytesFrom(addr, BitUtility.ToBytes(obj, (byte[]) null), 0);
        }

        /// <summary>
        /// The buffer is pinned while the struct is built from it, so a collection cannot move it.
        /// </summary>
        public unsafe TStruct ReadMarshalled<TStruct>(IntPtr addr)
        {
            var buff = new byte[Marshal.SizeOf<TStruct>()];
            ReadBytesInto(addr, buff, 0);
            fixed (byte* pinned = buff)
            {
                return Marshal.PtrToStructure<TStruct>((IntPtr) pinned);
            }
        }

        public unsafe bool WriteMarshalled<TStruct>(IntPtr addr, in TStruct value)
        {
            var buffer = new byte[Marshal.SizeOf<TStruct>()];
            fixed (byte* buffHandle = buffer)
            {
                Marshal.StructureToPtr(value, (IntPtr) buffHandle, false);
            }
            return WriteBytesFrom(addr, buffer, 0);
        }

        /// <summary>
        /// A null array makes ReadArray allocate exactly len bytes.
        /// </summary>
        public byte[]? ReadByteArray(IntPtr addr, int len)
        {
            return ReadBytesInto(addr, null, len);
        }

        public byte[]? ReadBytesInto(IntPtr addr, byte[]? array, int len = 0)
        {
            return ReadArray<byte>(addr, array, len);
        }

        public bool WriteBytesFrom(IntPtr addr, byte[] array, int len = 0)
        {
            return WriteArray<byte>(addr, array, len);
        }

        /// <summary>
        /// The null-forgiving operator only silences the warning; a failed read still returns null.
        /// </summary>
        public TValue[] ReadArray<TValue>(IntPtr addr, int length) where TValue : struct
        {
            return ReadArray<TValue>(addr, null, length)!;
        }

        public virtual TValue[]? ReadArray<TValue>(IntPtr addr, TValue[]? array, int len = 0)
            where TValue : struct
        {
            // A null array is allocated with len elements; a supplied array is read into from its
            // start, with len 0 or too large meaning its full length, e.g. an int[10] with len 3
            // reads 12 bytes into the first three elements.
            if (array == null)
            {
                array = new TValue[len];
            }else if (len == 0 || len > array.Length)
            {
                len = array.Length;
            }
            int size = Unsafe.SizeOf<TValue>() * len;
            if (!ReadRaw(addr, ref BitUtility.FirstElementByte<TValue>(array), size))
            {
                // Returns null rather than a partly filled array when ReadRaw reports failure.
                return null;
            }

            return array;
        }

        /// <summary>
        /// Writes the first len elements in memory order; len 0 or too large writes the whole
        /// array.
        /// </summary>
        public virtual bool WriteArray<TValue>(IntPtr addr, TValue[] array, int len = 0) where TValue : struct
        {
            if (len == 0 || len > array.Length)
            {
                len = array.Length;
            }

            int size = Unsafe.SizeOf<TValue>() * len;
            return WriteRaw(addr, ref BitUtility.FirstElementByte<TValue>(array), size);
        }
        
        /// <summary>
        /// Same length rule as the array methods, with the bytes read straight into the span's own
        /// memory.
        /// </summary>
        public bool ReadSpan<TValue>(IntPtr addr, Span<TValue> array, int len = 0) where TValue : struct
        {
            if (len == 0 || len > array.Length)
            {
                len = array.Length;
            }
            int size = Unsafe.SizeOf<TValue>() * len; 
            return ReadRaw(addr, ref MemoryMarshal.GetReference(MemoryMarshal.AsBytes<TValue>(array)), size);
        }
        
        
        public bool WriteSpan<TValue>(IntPtr addr, ReadOnlySpan<TValue> array, int len = 0) where TValue : struct
        {
            if (len == 0 || len > array.Length)
            {
                len = array.Length;
            }
            int size = Unsafe.SizeOf<TValue>() * len; 
            return WriteRaw(addr, ref MemoryMarshal.GetReference(MemoryMarshal.AsBytes<TValue>(array)), size);
        }

        /// <summary>
        /// Decodes length bytes with Helpers.GetTextEncoding and passes the text through
        /// Helpers.TrimAtNull; null is returned only when the read fails.
        /// </summary>
        public string? ReadString(IntPtr addr, int length)
        {
            return DecodeString(addr, new byte[length]);
        }

        public string? DecodeString(IntPtr addr, byte[] arr)
        {
            if (ReadBytesInto(addr, arr, 0) != null)
            {
                return Helpers.TrimAtNull(Helpers.GetTextEncoding().GetString(arr));
            }

            return null;
        }

        public string? ReadUtf8String(IntPtr addr, int length)
        {
            return DecodeUtf8(addr, new byte[length]);
        }

        public string? DecodeUtf8(IntPtr addr, byte[] arr)
        {
            if (ReadBytesInto(addr, arr, 0) != null)
            {
                return Helpers.TrimAtNull(Encoding.UTF8.GetString(arr));
            }

            return null;
        }

        /// <summary>
        /// length counts UTF-16 characters, so twice as many bytes are read, e.g. 5 reads 10 bytes.
        /// </summary>
        public string? ReadUnicodeString(IntPtr addr, int length)
        {
            return DecodeUnicode(addr, new byte[length * 2]);
        }

        public string? DecodeUnicode(IntPtr addr, byte[] arr)
        {
            if (ReadBytesInto(addr, arr, 0) != null)
            {
                return Helpers.TrimAtNull(Encoding.Unicode.GetString(arr));
            }

            return null;
        }
        #endregion

        #region Write
        /// <summary>
        /// The text from StringTable.GetString155 is appended to str and encoded with it; encoding
        /// defaults to Helpers.GetTextEncoding.
        /// </summary>
        public bool WriteString(IntPtr addr, string str, Encoding? encoding = null)
        {
            return WriteBytesFrom(addr, (encoding ?? Helpers.GetTextEncoding()).GetBytes(str + StringTable.GetString155()), 0);
        }

        #endregion
    }
}
