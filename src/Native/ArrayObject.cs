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
        public ArrayObject(MonoRuntime f) : base() => SetDomain(f);
        public new MonoRuntime Handle() => domain;
        public void SetDomain(MonoRuntime f) => domain = f;
        public new num ValidateHandle() => elementSize;
        public void SetElementSize(num f) => elementSize = f;
        public StructRequest<num> GetLength() => Handle().GetRequests().mono_array_length(base.Handle());
        public StructRequest<nint> GetElementAddress(num f)
        {
            // Negative indices count from the end: with 5 elements, -1 becomes 4. This costs an
            // extra length call.
            if (f < 0) f += Count();
            // A stored size wins, for example 4 for an int array; with no size set, the runtime's
            // pointer size is used instead.
            var n = ValidateHandle() != 0 ? ValidateHandle() : Handle().GetPointerSize();
            return Handle().GetRequests().mono_array_addr_with_size(base.Handle(), n, (uint)f);
        }
        public num Count() => Handle().Execute<num>(GetLength());
        public nint GetElementPointer(num f) => Handle().Execute<nint>(GetElementAddress(f));
        public A GetElement<A>(num f) where A : struct => Handle().ReadAs<A>(GetElementPointer(f));
        public bool SetElement2<A>(num f, A g) where A : struct => Handle().WriteAs(GetElementPointer(f), g);
        public bool SetElement2(num f, nint g) => Handle().WritePointer(GetElementPointer(f), g);
        /// <summary>
        /// Reads the pointer stored in the slot and wraps it; with no klass the wrapper has no
        /// descriptor, so calls by name on it yield null.
        /// </summary>
        public ManagedObject SetElement2(num f, TypeDescriptor2 klass = null)
        {
            var k = GetElementPointer(f);
            var j = Handle().ReadPointer(k);
            return new ClassObject(Handle(), klass, j);
        }
        public T GetObjectAs<T>(num f) where T : ManagedObject, new()
        {
            var k = GetElementPointer(f);
            var j = Handle().ReadPointer(k);
            var o = new T();
            o.SetDomain(Handle());
            o.SetHandle(j);
            return o;
        }
        /// <summary>
        /// Stores the object's raw pointer into the slot.
        /// </summary>
        public bool SetElement2(num f, ManagedObject g) => SetElement2(f, ((Native.NativeObject)g).Handle());
    }
}
namespace Mapping
{
    public class ValueArray<T0> : ArrayObject where T0 : struct
    {
        /// <summary>
        /// The element size comes from the struct's own size.
        /// </summary>
        public ValueArray(MonoRuntime f) : base(f) => base.SetElementSize(Unsafe.SizeOf<T0>());
        /// <summary>
        /// Hides SetElementSize with an indexed read that returns element f.
        /// </summary>
        public new T0 SetElementSize(num f) => GetElement<T0>(f);
        public void SetElement2(num f, T0 g) => SetElement2<T0>(f, g);
    }
    public class ObjectArray<T0> : ArrayObject where T0 : ManagedObject, new()
    {
        public ObjectArray(MonoRuntime f) : base(f) { }
        public new T0 SetElementSize(num f) => GetObjectAs<T0>(f);
        public void SetElement2(num f, T0 g) => base.SetElement2(f, (ManagedObject)g);
    }
}
