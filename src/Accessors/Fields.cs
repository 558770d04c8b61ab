/*
 * Fields located by offset and pointer path (OffsetFieldBase) that read and write through the
 * structure's MemoryReader: ValueField (a struct value), ByteField (a run of bytes) and
 * PointerField (a pointer); IDataContainer is the untyped side of every field.
 */
using System;
using App.Controls;
using Mapping;
using Native;

namespace Accessors
{
    public interface IDataContainer
    {
        string GetName();
        object Read(NativeObject instance);
        bool Write(NativeObject instance, object value);
    }

    public abstract class ScalarField<T> : OffsetFieldBase, IResolver<T>, IDataContainer, IFieldMarker
    {
        protected ScalarField(int offset, int[] offsets, string label) : base(offset, offsets, label)
        {
        }

        public abstract T Resolve(NativeObject instance);

        public abstract bool TryResolve(NativeObject instance, T value);

        public bool Write(NativeObject instance, T value) => TryResolve(instance, value);

        /// <summary>Writes a pointer into the field.</summary>
        public bool WritePointer(NativeObject instance, IntPtr value) => instance.MemoryReader.WritePointer(ResolveAddress(instance), value);

        object IDataContainer.Read(NativeObject instance) => Resolve(instance);

        bool IDataContainer.Write(NativeObject instance, object value) => TryResolve(instance, (T)value);
    }

    public class ValueField<T> : ScalarField<T> where T : struct
    {
        public ValueField(int offset = 0, int[] offsets = null, string label = null) : base(offset, offsets, label)
        {
        }

        public override T Resolve(NativeObject instance) => instance.MemoryReader.ReadAs<T>(ResolveAddress(instance));

        public override bool TryResolve(NativeObject instance, T value) => instance.MemoryReader.WriteAs(ResolveAddress(instance), value);
    }

    public class ByteField : ScalarField<byte[]>
    {
        private readonly int length;

        public ByteField(int length, int offset = 0, int[] offsets = null, string label = null) : base(offset, offsets, label)
        {
            this.length = length;
        }

        public override byte[] Resolve(NativeObject instance) => instance.MemoryReader.ReadByteArray(ResolveAddress(instance), length);

        public override bool TryResolve(NativeObject instance, byte[] value) => instance.MemoryReader.WriteBytesFrom(ResolveAddress(instance), value, 0);
    }

    public class PointerField : ScalarField<IntPtr>
    {
        private int length;

        public PointerField(int offset = 0, int[] offsets = null, string label = null, int length = 0) : base(offset, offsets, label)
        {
            this.length = length;
        }

        public int Length() => length;

        public void SetLength(int value) => length = value;

        public override IntPtr Resolve(NativeObject instance) => instance.MemoryReader.ReadPointer(ResolveAddress(instance));

        public override bool TryResolve(NativeObject instance, IntPtr value) => WritePointer(instance, value);
    }
}
