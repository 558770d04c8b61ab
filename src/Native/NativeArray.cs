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
        private int length;
        public NativeArray(int f = 0, int[] g = null, string h = null, int i = 0, int j = 0) : base(f, g, h)
        {
            SetCount(i);
            // A zero stride falls back to the struct's size, so an int array with no stride uses
            // 4.
            Capacity(j != 0 ? j : SizeOfElement());
        }
        public int GetCount() => count;
        public void SetCount(int f) => count = f;
        public int Length() => length;
        public void Capacity(int f) => length = f;
        int[] IIndexedCollection<T0>.Offsets { get => Path; set => Path = value; }
        public new static int SizeOfElement() => Unsafe.SizeOf<T0>();
        public new void Reserve(int f) { }
        /// <summary>
        /// Element g lies at the base address plus stride times g; with stride 8, index 3 is 24
        /// bytes in.
        /// </summary>
        public nint TryResolve(NativeObject f, num g) => ResolveAddress(f) + Length() * g;

        /// <summary>
        /// Reads GetCount elements from the base address in one call.
        /// </summary>
        public T0[] ReadElements(NativeObject f) => f.MemoryReader.ReadArray<T0>(ResolveAddress(f), GetCount());

        public bool TryResolve(NativeObject f, T0[] array) => f.MemoryReader.WriteArray(ResolveAddress(f), array, 0);
        public bool WriteValue2(NativeObject instance, T0 f)
        {
            // Builds an array of GetCount copies of one value and writes it in one call.
            var w = new T0[GetCount()];
            w.AsSpan().Fill(f);
            return TryResolve(instance, w);
        }
        public T0 GetElement(NativeObject instance, num f) => instance.MemoryReader.ReadAs<T0>(TryResolve(instance, f));
        public bool SetElement(NativeObject instance, num f, T0 g) => instance.MemoryReader.WriteAs(TryResolve(instance, f), g);
        public obj WriteValue2(NativeObject f, num g) => GetElement(f, g);
        /// <summary>
        /// The boxed value is converted to T0 first; a value that cannot be converted makes
        /// Convert.ChangeType throw.
        /// </summary>
        public bool SetBoxedElement(NativeObject f, num g, obj h) => SetElement(f, g, (T0)Convert.ChangeType(h, typeof(T0)));
        public IDataContainer CreateElementView(num f) => new IndexedField<T0>(this, f);
        public IDataContainer CreateView(Func<int> f) => new DynamicField<T0>(this, f);
    }
}
