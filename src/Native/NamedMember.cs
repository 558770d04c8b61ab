/*
 * Describes the named members a type descriptor holds (fields, properties and methods) and turns
 * them into requests against the Mono runtime. Each member keeps its name and uses the base
 * NativeObject handle as its native member pointer, which every path checks before use. GetValue,
 * SetValue and InvokeRaw only build a request. ReadNullable, WriteValue and Invoke run that
 * request through the runtime and wrap the result. Method calls collect managed exceptions in an
 * ValueSlot and rethrow them as BuildException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Accessors;
using Native;
using Editors;
using Resources;
using obj = System.Object;
using str = System.String;
using num = System.Int32;
namespace Native
{
    public class NamedMember : Native.NativeObject
    {
        private str name;
        public NamedMember(str f) : base() => SetName(f);
        /// <summary>
        /// Hides the base Handle so that it returns the name; subclasses reach the native pointer
        /// by casting to NativeObject.
        /// </summary>
        public new str Handle() => name;
        public void SetName(str f) => name = f;
    }
}
namespace Mapping
{
    public class FieldMember : NamedMember
    {
        /// <summary>
        /// Hidden behind Handle(), so inside FieldMember a bare Handle() means "this field is
        /// static".
        /// </summary>
        private bool isStatic;
        public FieldMember(str f) : base(f) { }
        public new bool Handle() => isStatic;
        public void SetStatic(bool f) => isStatic = f;
        public virtual ManagedCall GetValue(ManagedObject f)
        {
            ValidateHandle();
            // Static fields go through the class handle taken from the descriptor, so the instance
            // pointer is checked only on the instance path.
            if (Handle()) return f.Handle().GetRequests().mono_field_static_get_value(f.GetClassDescriptor().ValidateHandle(), ((Native.NativeObject)this).Handle(), new ValueSlot());
            ((Native.NativeObject)f).ValidateHandle();
            return f.Handle().GetRequests().mono_field_get_value(((Native.NativeObject)f).Handle(), ((Native.NativeObject)this).Handle(), new ValueSlot());
        }
        public virtual ObjectRequest SetValue(ManagedObject f, obj value)
        {
            ValidateHandle();
            if (Handle())
            {
                // In both branches the value travels to the runtime inside a ValueSlot holder.
                var staticOut = new ValueSlot();
                staticOut.SetValue(value);
                return f.Handle().GetRequests().mono_field_static_set_value(f.GetClassDescriptor().ValidateHandle(), ((Native.NativeObject)this).Handle(), staticOut);
            }
            ((Native.NativeObject)f).ValidateHandle();
            var instanceOut = new ValueSlot();
            instanceOut.SetValue(value);
            return f.Handle().GetRequests().mono_field_set_value(((Native.NativeObject)f).Handle(), ((Native.NativeObject)this).Handle(), instanceOut);
        }
        /// <summary>
        /// Runs the read request and returns the wrapped result, which may be null.
        /// </summary>
        public ObjectValue ReadNullable(ManagedObject f) => ((NativeSession)f.Handle()).Execute<ObjectValue>(GetValue(f));
        /// <summary>
        /// A null read gives null; otherwise the result is converted to A through ToValue.
        /// </summary>
        public Nullable<A> ReadNullable<A>(ManagedObject instance) where A : struct => ReadNullable(instance)?.ToValue<A>();
        public T ReadAs<T>(ManagedObject f) where T : ManagedObject, new() => ReadNullable(f)?.ToManagedObject<T>();
        public void WriteValue(ManagedObject f, obj value) => ((NativeSession)f.Handle()).Execute<VoidResult>(SetValue(f, value));
    }
    public class PropertyMember : NamedMember
    {
        public PropertyMember(str f) : base(f) { }
        public ManagedCall GetValue(ManagedObject f)
        {
            ValidateHandle();
            // Only the property handle is checked here, while SetValue also checks the instance
            // pointer.
            return f.Handle().GetRequests().mono_property_get_value(((Native.NativeObject)this).Handle(), ((Native.NativeObject)f).Handle(), default, default);
        }
        public ObjectRequest SetValue(ManagedObject f, obj value)
        {
            ((Native.NativeObject)f).ValidateHandle();
            ValidateHandle();
            return f.Handle().GetRequests().mono_property_set_value(((Native.NativeObject)this).Handle(), ((Native.NativeObject)f).Handle(), new ArgumentHolder(new obj[] { value }), default);
        }
        public ObjectValue ReadNullable(ManagedObject f) => f.Handle().Execute<ObjectValue>(GetValue(f));
        public Nullable<A> ReadNullable<A>(ManagedObject instance) where A : struct => ReadNullable(instance)?.ToValue<A>();
        public T ReadAs<T>(ManagedObject f) where T : ManagedObject, new() => ReadNullable(f)?.ToManagedObject<T>();
        public void WriteValue(ManagedObject f, obj value)
        {
            // Runs the write only when SetValue returned a request.
            if (SetValue(f, value) is { } v) f.Handle().Execute<VoidResult>(v);
        }
    }
    public class MethodMember : NamedMember
    {
        private num parameterCount;
        private bool compile;
        private nint nativeHandle;
        public MethodMember(str f) : base(f) { }
        /// <summary>
        /// Handle and ValidateHandle are hidden here to return the parameter count and the compile
        /// flag.
        /// </summary>
        public new num Handle() => parameterCount;
        public void SetParameterCount(num f) => parameterCount = f;
        public new bool ValidateHandle() => compile;
        public void SetCompile(bool f) => compile = f;
        public nint GetNativeHandle() => nativeHandle;
        public new void SetHandle(nint f) => nativeHandle = f;
        public BoundMethod Bind(ManagedObject f) => new(f, this);
        public ManagedCall InvokeRaw(ManagedObject f, obj[] args, ValueSlot exc = null)
        {
            // Checks the native method pointer through the base class, because ValidateHandle in
            // this class returns the compile flag.
            base.ValidateHandle();
            if (args != null)
            {
                // Rewrites the caller's array in place. Wrapped objects become their native
                // handles, strings are passed through the runtime's NewString, and other
                // values stay as they are. For example, {obj, "x", 5} becomes {obj's pointer, the
                // converted "x", 5}.
                for (num h = 0; h < args.Length; h++)
                {
                    var i = args[h];
                    switch (i)
                    {
                        case Native.NativeObject j:
                            args[h] = j.Handle();
                            break;
                        case str k:
                            args[h] = f.Handle().NewString(k);
                            break;
                    }
                }
            }
            var g = new ArgumentHolder(args);
            // Only builds the call; nothing runs until the request is executed.
            return f.Handle().GetRequests().mono_runtime_invoke(((Native.NativeObject)this).Handle(), ((Native.NativeObject)f).Handle(), g, exc);
        }
        public ObjectValue Invoke(ManagedObject f, params obj[] args)
        {
            ValueSlot exc = new();
            var v = InvokeRaw(f, args, exc);
            var s = f.Handle().Execute<ObjectValue>(v);
            // The call runs first, then the exception slot is read. A nonzero pointer means the
            // managed method threw. Its message, fetched from the runtime, goes into a
            // BuildException together with the member's name.
            var exception = exc.ResolveResult(null).ToValue<nint>();
            if (exception != IntPtr.Zero)
            {
                var msg = f.Handle().GetExceptionMessage(exception);
                throw new BuildException(StringTable.GetString395() + base.Handle() + StringTable.GetString396() + msg);
            }
            return s;
        }
        public ObjectValue InvokeNoArgs(ManagedObject f) => Invoke(f, (obj[])null);
        public ObjectValue[] InvokeAll(ManagedObject f, IEnumerable<obj[]> action)
        {
            var exc = new ValueSlot();
            // Every call is built before any of them runs, and all of them share one ValueSlot,
            // then the whole batch is sent at once. Only that single exception slot is checked
            // afterwards.
            var calls = action.Select(args => InvokeRaw(f, args, exc)).ToArray();
            var results = f.Handle().ExecuteAll<ObjectValue>(calls);
            // Unlike Invoke, this path accepts a null result from the exception slot.
            var exception = exc.ResolveResult(null)?.ToValue<nint>();
            if (exception.HasValue && exception.Value != IntPtr.Zero)
            {
                var msg = f.Handle().GetExceptionMessage(exception.Value);
                throw new BuildException(StringTable.GetString395() + base.Handle() + StringTable.GetString396() + msg);
            }
            return results;
        }
    }
}
