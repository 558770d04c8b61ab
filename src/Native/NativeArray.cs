/*
 * Describes a fixed-length array of structs stored inline in a native object, at an address found
 * through the ValueField base, and reads or writes it through that object's MemoryReader. Elements
 * are found by a stride, and views expose either one fixed index or an index supplied by a
 * delegate as data containers.
 */
using System;
using System.Runtime.CompilerServices;
using Mapping;
using Accessors;
using Editors;
using obj = System.Object;
using num = System.Int32;
namespace Native
{
    public class NativeArray<T0> : ValueField<T0>, IField<T0>, IAddressResolver, IIndexedCollection<T0> where T0 : struct
    {
        private int count;
        private int stride;
        public NativeArray(int offset = 0, int[] offsets = null, string label = null, int count = 0, int stride = 0) : base(offset, offsets, label)
        {
            SetCount(count);
            // A zero stride falls back to the struct's size, so an int array with no stride uses
            // 4.
            SetLength(stride != 0 ? stride : SizeOfElement());
        }
        public int GetCount() => count;
        public void SetCount(int elementCount) => count = elementCount;
        public int Length() => stride;
        public void SetLength(int elementStride) => stride = elementStride;
        int[] IIndexedCollection<T0>.Offsets { get => Path; set => Path = value; }
        public static int SizeOfElement() => Unsafe.SizeOf<T0>();
        public void Reserve(int f) { }
        /// <summary>
        /// Element index lies at the base address plus stride times index; with stride 8, index 3 is 24
        /// bytes in.
        /// </summary>
        public nint GetElementAddress(NativeObject instance, num index) => ResolveAddress(instance) + Length() * index;

        /// <summary>
        /// Reads GetCount elements from the base address in one call.
        /// </summary>
        public T0[] ReadElements(NativeObject instance) => instance.MemoryReader.ReadArray<T0>(ResolveAddress(instance), GetCount());

        public bool WriteElements(NativeObject instance, T0[] array) => instance.MemoryReader.WriteArray(ResolveAddress(instance), array, 0);
        public bool Fill(NativeObject instance, T0 element)
        {
            // Builds an array of GetCount copies of one value and writes it in one call.
            var array = new T0[GetCount()];
            array.AsSpan().Fill(element);
            return WriteElements(instance, array);
        }
        public T0 GetElement(NativeObject instance, num index) => instance.MemoryReader.ReadAs<T0>(GetElementAddress(instance, index));
        public bool SetElement(NativeObject instance, num index, T0 element) => instance.MemoryReader.WriteAs(GetElementAddress(instance, index), element);
        public obj GetBoxedElement(NativeObject instance, num index) => GetElement(instance, index);
        /// <summary>
        /// The boxed value is converted to T0 first; a value that cannot be converted makes
        /// Convert.ChangeType throw.
        /// </summary>
        public bool SetBoxedElement(NativeObject instance, num index, obj element) => SetElement(instance, index, (T0)Convert.ChangeType(element, typeof(T0)));
        public IDataContainer CreateElementView(num index) => new IndexedField<T0>(this, index);
        public IDataContainer CreateView(Func<int> index) => new DynamicField<T0>(this, index);
    }
}
