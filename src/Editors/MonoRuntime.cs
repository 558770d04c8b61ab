/*
 * The Mono runtime of a Unity game, reached through a native session: GetRequests() builds the
 * requests for the mono_* functions it exports, and the results come back as ObjectValues. Text
 * goes in as runtime strings (NewString) and comes out of them (ReadManagedString); a managed
 * exception's message is read from its Message property (GetExceptionMessage).
 */
using System;
using System.Text;

namespace Editors
{
    public class MonoRuntime : NativeSession
    {
        private readonly MonoRequests requests = new MonoRequests();

        public MonoRequests GetRequests() => requests;

        /// <summary>A string made in the runtime from text, as the handle of its object.</summary>
        public object NewString(string text) => Run(requests.mono_string_new(Run(requests.mono_domain_get()), text));

        /// <summary>Text goes to a managed call as a runtime string.</summary>
        public override IntPtr MarshalValue(object value) => base.MarshalValue(value is string text ? NewString(text) : value);

        /// <summary>The text of a runtime string: its length after the object header, then its UTF-16 characters.</summary>
        public string ReadManagedString(IntPtr text)
        {
            if (text == IntPtr.Zero) return null;
            IntPtr lengthAddress = text + 2 * GetPointerSize();
            return Encoding.Unicode.GetString(ReadArray<byte>(lengthAddress + 4, 2 * ReadAs<int>(lengthAddress)));
        }

        /// <summary>The message of a managed exception.</summary>
        public string GetExceptionMessage(IntPtr exception)
        {
            IntPtr message = Run(requests.mono_class_get_property_from_name(Run(requests.mono_object_get_class(exception)), "Message"));
            return ReadManagedString(Run(requests.mono_property_get_value(message, exception, null, null)).GetHandle());
        }

        /// <summary>Whether the object is a boxed value of a value type.</summary>
        public bool IsValueObject(IntPtr obj) => Run(requests.mono_class_is_valuetype(Run(requests.mono_object_get_class(obj)))) != 0;
    }

    /// <summary>Builds a request for each mono_* function by its name and arguments.</summary>
    public class MonoRequests
    {
        public StructRequest<int> mono_array_length(IntPtr arr) => new StructRequest<int>(nameof(mono_array_length), arr);

        public StructRequest<IntPtr> mono_array_addr_with_size(IntPtr arr, int size, uint idx) => new StructRequest<IntPtr>(nameof(mono_array_addr_with_size), arr, size, idx);

        public StructRequest<IntPtr> mono_object_unbox(IntPtr obj) => new StructRequest<IntPtr>(nameof(mono_object_unbox), obj);

        public ManagedCall mono_field_get_value(IntPtr obj, IntPtr field, ValueSlot value) => new ManagedCall(value, nameof(mono_field_get_value), obj, field, value);

        public ManagedCall mono_field_static_get_value(IntPtr vtable, IntPtr field, ValueSlot value) => new ManagedCall(value, nameof(mono_field_static_get_value), vtable, field, value);

        public ObjectRequest mono_field_set_value(IntPtr obj, IntPtr field, ValueSlot value) => new ObjectRequest(nameof(mono_field_set_value), obj, field, value);

        public ObjectRequest mono_field_static_set_value(IntPtr vtable, IntPtr field, ValueSlot value) => new ObjectRequest(nameof(mono_field_static_set_value), vtable, field, value);

        public ManagedCall mono_property_get_value(IntPtr prop, IntPtr obj, ArgumentHolder args, ValueSlot exc) => new ManagedCall(null, nameof(mono_property_get_value), prop, obj, args, exc);

        public ObjectRequest mono_property_set_value(IntPtr prop, IntPtr obj, ArgumentHolder args, ValueSlot exc) => new ObjectRequest(nameof(mono_property_set_value), prop, obj, args, exc);

        public ManagedCall mono_runtime_invoke(IntPtr method, IntPtr obj, ArgumentHolder args, ValueSlot exc) => new ManagedCall(null, nameof(mono_runtime_invoke), method, obj, args, exc);

        public StructRequest<IntPtr> mono_domain_get() => new StructRequest<IntPtr>(nameof(mono_domain_get));

        public StructRequest<IntPtr> mono_string_new(IntPtr domain, string text) => new StructRequest<IntPtr>(nameof(mono_string_new), domain, text);

        public StructRequest<IntPtr> mono_object_get_class(IntPtr obj) => new StructRequest<IntPtr>(nameof(mono_object_get_class), obj);

        public StructRequest<int> mono_class_is_valuetype(IntPtr klass) => new StructRequest<int>(nameof(mono_class_is_valuetype), klass);

        public StructRequest<IntPtr> mono_class_from_name(IntPtr image, string nameSpace, string name) => new StructRequest<IntPtr>(nameof(mono_class_from_name), image, nameSpace, name);

        public StructRequest<IntPtr> mono_class_vtable(IntPtr domain, IntPtr klass) => new StructRequest<IntPtr>(nameof(mono_class_vtable), domain, klass);

        public StructRequest<IntPtr> mono_class_get_field_from_name(IntPtr klass, string name) => new StructRequest<IntPtr>(nameof(mono_class_get_field_from_name), klass, name);

        public StructRequest<IntPtr> mono_class_get_property_from_name(IntPtr klass, string name) => new StructRequest<IntPtr>(nameof(mono_class_get_property_from_name), klass, name);

        public StructRequest<IntPtr> mono_class_get_method_from_name(IntPtr klass, string name, int paramCount) => new StructRequest<IntPtr>(nameof(mono_class_get_method_from_name), klass, name, paramCount);
    }
}
