/*
 * Holds a value returned from the game's Mono runtime: a pointer or raw word, plus a flag for
 * boxed values. It converts that value into what the tool needs, namely structs, CLR objects,
 * strings, object wrappers or array wrappers. FieldValueProperty and PropertyValueProperty link a
 * field or property member to an editor control. Each one gets its target object lazily through a
 * delegate, reads or writes the member, and converts the result according to the declared CLR
 * type.
 */
using System;
using System.Runtime.CompilerServices;
using Accessors;
using Mapping;
using Native;
using Editors;
namespace Accessors
{
    public class ObjectValue
    {
        private MonoRuntime domain;
        private nint handle;
        /// <summary>
        /// True when the handle points to a boxed object whose data must be unboxed in the runtime
        /// before it can be read.
        /// </summary>
        private bool boxed;
        public MonoRuntime GetDomain() => domain;
        public void SetDomain(MonoRuntime value) => domain = value;
        public nint GetHandle() => handle;
        public void SetHandle(nint value) => handle = value;
        public bool IsBoxed() => boxed;
        public void SetBoxed(bool value) => boxed = value;
        public ObjectValue(MonoRuntime domain, nint handle, bool boxed = false)
        {
            SetDomain(domain);
            SetHandle(handle);
            SetBoxed(boxed);
        }
        /// <summary>
        /// Two steps: the runtime returns the address of the box's data, then the struct is read
        /// from that address.
        /// </summary>
        public T Unbox<T>() where T : struct => GetDomain().ReadAs<T>(GetDomain().Execute<nint>(GetDomain().GetRequests().mono_object_unbox(GetHandle())));
        public object UnboxTo(Type type) => GetDomain().ReadObject(GetDomain().Execute<nint>(GetDomain().GetRequests().mono_object_unbox(GetHandle())), type);
        public T ToValue<T>() where T : struct
        {
            if (IsBoxed()) return Unbox<T>();
            var bits = GetHandle();
            // When not boxed, the handle's own bits are reinterpreted as T; for example, a handle
            // holding 1, read as int, gives 1.
            return Unsafe.As<nint, T>(ref bits);
        }
        /// <summary>
        /// When not boxed, the handle's own bits are taken as the type, as ToValue does.
        /// </summary>
        public object ConvertTo(Type type) => IsBoxed() ? UnboxTo(type) : typeof(ObjectValue).GetMethod(nameof(ToValue)).MakeGenericMethod(type).Invoke(this, null);
        public string GetStringValue() => GetDomain().ReadManagedString(GetHandle());
        public ManagedObject AsObject(ClassDescriptor klass = null) => new ClassObject(GetDomain(), klass, GetHandle());
        public T ToManagedObject<T>() where T : ManagedObject, new()
        {
            var managedObject = new T();
            managedObject.SetDomain(GetDomain());
            managedObject.SetHandle(GetHandle());
            return managedObject;
        }
        public ValueArray<T> ToValueArray<T>() where T : struct
        {
            var array = new ValueArray<T>(GetDomain());
            array.SetHandle(GetHandle());
            return array;
        }
        public ObjectArray<T> ToObjectArray<T>() where T : ManagedObject, new()
        {
            var array = new ObjectArray<T>(GetDomain());
            array.SetHandle(GetHandle());
            ((ArrayObject)array).SetElementSize(GetDomain().GetPointerSize());
            return array;
        }
    }
}
namespace Native
{
    public class FieldValueProperty : App.Controls.MemberAccessorBase, App.Controls.IValueAccessor<object>
    {
        private Func<object> getter;
        private FieldMember field;
        private Type fieldType;
        public Func<object> GetGetter() => getter;
        public FieldMember GetFieldMember() => field;
        public Type GetFieldType() => fieldType;
        public FieldValueProperty(Func<object> targetGetter, FieldMember member, Type declaredType)
        {
            getter = targetGetter;
            field = member;
            fieldType = declaredType;
        }
        /// <summary>
        /// Throws when the delegate returns null, so a member is never read or written without a
        /// live target.
        /// </summary>
        public object GetTarget() => GetGetter()() ?? throw new InvalidOperationException(ErrorMessages.TargetMissing());
        public override object Value
        {
            get
            {
                // A null read, or a declared type that is neither a value type nor string, is
                // shown as null.
                if (GetFieldMember().ReadNullable((ManagedObject)GetTarget()) is { } v)
                {
                    if (GetFieldType().IsValueType) return v.ConvertTo(GetFieldType());
                    if (GetFieldType() == typeof(string)) return v.GetStringValue();
                }
                return null;
            }
            // The setter hands on a value of the declared type, as the getter gives one.
            set => GetFieldMember().WriteValue((ManagedObject)GetTarget(), ToDeclaredType(value, GetFieldType()));
        }
        /// <summary>
        /// The value as the declared type, for the setters of both member kinds: value types and
        /// strings are converted, as their getters convert them; a declared enum hands on its
        /// underlying type's value, from a number or from the enum itself; other values pass as
        /// they are.
        /// </summary>
        internal static object ToDeclaredType(object value, Type type) => type.IsEnum ? Convert.ChangeType(value, Enum.GetUnderlyingType(type))
            : type.IsValueType || type == typeof(string) ? Convert.ChangeType(value, type) : value;
    }
    public class PropertyValueProperty : App.Controls.MemberAccessorBase, App.Controls.IValueAccessor<object>
    {
        private Func<object> getter;
        private PropertyMember property;
        private Type propertyType;
        public Func<object> GetGetter() => getter;
        public PropertyMember GetPropertyMember() => property;
        public Type GetPropertyType() => propertyType;
        public PropertyValueProperty(Func<object> targetGetter, PropertyMember member, Type declaredType)
        {
            getter = targetGetter;
            property = member;
            propertyType = declaredType;
        }
        public object GetTarget() => GetGetter()() ?? throw new InvalidOperationException(ErrorMessages.TargetMissing());
        public override object Value
        {
            get
            {
                // Works like FieldValueProperty, but goes through the property's getter and setter
                // in the runtime.
                if (GetPropertyMember().ReadNullable((ManagedObject)GetTarget()) is { } v)
                {
                    if (GetPropertyType().IsValueType) return v.ConvertTo(GetPropertyType());
                    if (GetPropertyType() == typeof(string)) return v.GetStringValue();
                }
                return null;
            }
            set => GetPropertyMember().WriteValue((ManagedObject)GetTarget(), FieldValueProperty.ToDeclaredType(value, GetPropertyType()));
        }
    }
}
