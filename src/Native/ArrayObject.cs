/*
 * Wraps a Mono array in the game process. The base handle is the array pointer, the runtime
 * supplies its length and element addresses, and elements are read or written directly at those
 * addresses. The generic subclasses fix the element type: a struct read by value, or an object
 * read as a pointer and then wrapped.
 */
using System;
using System.Runtime.CompilerServices;
using Accessors;
using Mapping;
using Native;
using Editors;
using Lib.Hack;
using Lib.Hack.Native.Mono;
using obj = System.Object;
using str = System.String;
using num = System.Int32;
namespace Native
{
    //Mono数组
    public class ArrayObject : Native.NativeObject
    {
        private MonoRuntime domain;
        /// <summary>
        /// Byte size of one element; zero means the runtime's pointer size is used, as object
        /// arrays do.
        /// </summary>
        private num elementSize;
        public ArrayObject(MonoRuntime runtime) : base() => SetDomain(runtime);
        public MonoRuntime GetDomain() => domain;
        public void SetDomain(MonoRuntime runtime) => domain = runtime;
        public num GetElementSize() => elementSize;
        public void SetElementSize(num size) => elementSize = size;
        public StructRequest<num> GetLength() => GetDomain().GetRequests().mono_array_length(base.Handle());
        public StructRequest<nint> GetElementAddress(num index)
        {
            // Negative indices count from the end: with 5 elements, -1 becomes 4. This costs an
            // extra length call.
            if (index < 0) index += Count();
            // A stored size wins, for example 4 for an int array; with no size set, the runtime's
            // pointer size is used instead.
            var size = GetElementSize() != 0 ? GetElementSize() : GetDomain().GetPointerSize();
            return GetDomain().GetRequests().mono_array_addr_with_size(base.Handle(), size, (uint)index);
        }
        public num Count() => GetDomain().Execute<num>(GetLength());
        public nint GetElementPointer(num index) => GetDomain().Execute<nint>(GetElementAddress(index));
        public T GetElement<T>(num index) where T : struct => GetDomain().ReadAs<T>(GetElementPointer(index));
        public bool SetElement<T>(num index, T element) where T : struct => GetDomain().WriteAs(GetElementPointer(index), element);
        public bool SetElement(num index, nint element) => GetDomain().WritePointer(GetElementPointer(index), element);
        /// <summary>
        /// Reads the pointer stored in the slot and wraps it; with no klass the wrapper has no
        /// descriptor, so calls by name on it yield null.
        /// </summary>
        public ManagedObject GetObject(num index, ClassDescriptor klass = null)
        {
            var slot = GetElementPointer(index);
            var pointer = GetDomain().ReadPointer(slot);
            return new ClassObject(GetDomain(), klass, pointer);
        }
        public T GetObjectAs<T>(num index) where T : ManagedObject, new()
        {
            var slot = GetElementPointer(index);
            var pointer = GetDomain().ReadPointer(slot);
            var element = new T();
            element.SetDomain(GetDomain());
            element.SetHandle(pointer);
            return element;
        }
        /// <summary>
        /// Stores the object's raw pointer into the slot.
        /// </summary>
        public bool SetElement(num index, ManagedObject element) => SetElement(index, element.Handle());
    }
}
namespace Mapping
{
    public class ValueArray<T0> : ArrayObject where T0 : struct
    {
        /// <summary>
        /// The element size comes from the struct's own size.
        /// </summary>
        public ValueArray(MonoRuntime runtime) : base(runtime) => base.SetElementSize(Unsafe.SizeOf<T0>());
        /// <summary>
        /// An indexed read that returns element index.
        /// </summary>
        public T0 GetElement(num index) => GetElement<T0>(index);
        public void SetElement(num index, T0 element) => SetElement<T0>(index, element);
    }
    public class ObjectArray<T0> : ArrayObject where T0 : ManagedObject, new()
    {
        public ObjectArray(MonoRuntime runtime) : base(runtime) { }
        public T0 GetElement(num index) => GetObjectAs<T0>(index);
        public void SetElement(num index, T0 element) => base.SetElement(index, (ManagedObject)element);
    }
}
