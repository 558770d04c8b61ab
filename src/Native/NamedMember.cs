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
        public NamedMember(str name) : base() => SetName(name);
        /// <summary>
        /// The member's name; Handle() is its native member pointer.
        /// </summary>
        public str GetName() => name;
        public void SetName(str memberName) => name = memberName;
    }
}
namespace Mapping
{
    public class FieldMember : NamedMember
    {
        /// <summary>
        /// Read through IsStatic().
        /// </summary>
        private bool isStatic;
        public FieldMember(str name) : base(name) { }
        public bool IsStatic() => isStatic;
        public void SetStatic(bool isStaticField) => isStatic = isStaticField;
        public virtual ManagedCall GetValue(ManagedObject instance)
        {
            ValidateHandle();
            // Static fields go through the class handle taken from the descriptor, so the instance
            // pointer is checked only on the instance path.
            if (IsStatic()) return instance.GetDomain().GetRequests().mono_field_static_get_value(instance.GetClassDescriptor().GetVtable(), Handle(), new ValueSlot());
            instance.ValidateHandle();
            return instance.GetDomain().GetRequests().mono_field_get_value(instance.Handle(), Handle(), new ValueSlot());
        }
        public virtual ObjectRequest SetValue(ManagedObject instance, obj value)
        {
            ValidateHandle();
            if (IsStatic())
            {
                // In both branches the value travels to the runtime inside an ValueSlot holder.
                var staticOut = new ValueSlot();
                staticOut.SetValue(value);
                return instance.GetDomain().GetRequests().mono_field_static_set_value(instance.GetClassDescriptor().GetVtable(), Handle(), staticOut);
            }
            instance.ValidateHandle();
            var instanceOut = new ValueSlot();
            instanceOut.SetValue(value);
            return instance.GetDomain().GetRequests().mono_field_set_value(instance.Handle(), Handle(), instanceOut);
        }
        /// <summary>
        /// Runs the read request and returns the wrapped result, which may be null.
        /// </summary>
        public ObjectValue ReadNullable(ManagedObject instance) => instance.GetDomain().Execute<ObjectValue>(GetValue(instance));
        /// <summary>
        /// A null read gives null; otherwise the result is converted to T through ToValue.
        /// </summary>
        public Nullable<T> ReadNullable<T>(ManagedObject instance) where T : struct => ReadNullable(instance)?.ToValue<T>();
        public T ReadAs<T>(ManagedObject instance) where T : ManagedObject, new() => ReadNullable(instance)?.ToManagedObject<T>();
        public void WriteValue(ManagedObject instance, obj value) => instance.GetDomain().Execute<VoidResult>(SetValue(instance, value));
    }
    public class PropertyMember : NamedMember
    {
        public PropertyMember(str name) : base(name) { }
        public ManagedCall GetValue(ManagedObject instance)
        {
            ValidateHandle();
            // Only the property handle is checked here, while SetValue also checks the instance
            // pointer.
            return instance.GetDomain().GetRequests().mono_property_get_value(Handle(), instance.Handle(), default, default);
        }
        public ObjectRequest SetValue(ManagedObject instance, obj value)
        {
            instance.ValidateHandle();
            ValidateHandle();
            return instance.GetDomain().GetRequests().mono_property_set_value(Handle(), instance.Handle(), new ArgumentHolder(new obj[] { value }), default);
        }
        public ObjectValue ReadNullable(ManagedObject instance) => instance.GetDomain().Execute<ObjectValue>(GetValue(instance));
        public Nullable<T> ReadNullable<T>(ManagedObject instance) where T : struct => ReadNullable(instance)?.ToValue<T>();
        public T ReadAs<T>(ManagedObject instance) where T : ManagedObject, new() => ReadNullable(instance)?.ToManagedObject<T>();
        public void WriteValue(ManagedObject instance, obj value)
        {
            // Runs the write only when SetValue returned a request.
            if (SetValue(instance, value) is { } request) instance.GetDomain().Execute<VoidResult>(request);
        }
    }
    public class MethodMember : NamedMember
    {
        private num parameterCount;
        private bool compile;
        private nint nativeHandle;
        public MethodMember(str name) : base(name) { }
        /// <summary>
        /// The parameter count and the compile flag are read through GetParameterCount and
        /// GetCompile.
        /// </summary>
        public num GetParameterCount() => parameterCount;
        public void SetParameterCount(num count) => parameterCount = count;
        public bool GetCompile() => compile;
        public void SetCompile(bool compileMethod) => compile = compileMethod;
        public nint GetNativeHandle() => nativeHandle;
        public void SetNativeHandle(nint handle) => nativeHandle = handle;
        public BoundMethod Bind(ManagedObject instance) => new(instance, this);
        public ManagedCall InvokeRaw(ManagedObject instance, obj[] args, ValueSlot exc = null)
        {
            // Checks the native method pointer.
            base.ValidateHandle();
            if (args != null)
            {
                // Rewrites the caller's array in place. Wrapped objects become their native
                // handles, strings are passed through the runtime's NewString, and other
                // values stay as they are. For example, {obj, "x", 5} becomes {obj's pointer, the
                // converted "x", 5}.
                for (num index = 0; index < args.Length; index++)
                {
                    var arg = args[index];
                    switch (arg)
                    {
                        case Native.NativeObject nativeObject:
                            args[index] = nativeObject.Handle();
                            break;
                        case str text:
                            args[index] = instance.GetDomain().NewString(text);
                            break;
                    }
                }
            }
            var arguments = new ArgumentHolder(args);
            // Only builds the call; nothing runs until the request is executed.
            return instance.GetDomain().GetRequests().mono_runtime_invoke(Handle(), instance.Handle(), arguments, exc);
        }
        public ObjectValue Invoke(ManagedObject instance, params obj[] args)
        {
            ValueSlot exc = new();
            var call = InvokeRaw(instance, args, exc);
            var result = instance.GetDomain().Execute<ObjectValue>(call);
            // The call runs first, then the exception slot is read. A nonzero pointer means the
            // managed method threw. Its message, fetched from the runtime, goes into a
            // BuildException together with the member's name.
            var exception = exc.ResolveResult(null).ToValue<nint>();
            if (exception != IntPtr.Zero)
            {
                var msg = instance.GetDomain().GetExceptionMessage(exception);
                throw new BuildException(StringTable.GetString395() + base.GetName() + StringTable.GetString396() + msg);
            }
            return result;
        }
        public ObjectValue InvokeNoArgs(ManagedObject instance) => Invoke(instance, (obj[])null);
        public ObjectValue[] InvokeAll(ManagedObject instance, IEnumerable<obj[]> action)
        {
            var exc = new ValueSlot();
            // Every call is built before any of them runs, and all of them share one ValueSlot,
            // then the whole batch is sent at once. Only that single exception slot is checked
            // afterwards.
            var calls = action.Select(args => InvokeRaw(instance, args, exc)).ToArray();
            var results = instance.GetDomain().ExecuteAll<ObjectValue>(calls);
            // Unlike Invoke, this path accepts a null result from the exception slot.
            var exception = exc.ResolveResult(null)?.ToValue<nint>();
            if (exception.HasValue && exception.Value != IntPtr.Zero)
            {
                var msg = instance.GetDomain().GetExceptionMessage(exception.Value);
                throw new BuildException(StringTable.GetString395() + base.GetName() + StringTable.GetString396() + msg);
            }
            return results;
        }
    }
}
