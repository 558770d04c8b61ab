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
using obj = System.Object;
using str = System.String;
using num = System.Int32;
using sys = System;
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
        public void SetDomain(MonoRuntime f) => domain = f;
        public nint GetHandle() => handle;
        public void SetHandle(nint f) => handle = f;
        public bool IsBoxed() => boxed;
        public void SetBoxed(bool f) => boxed = f;
        public ObjectValue(MonoRuntime f, nint g, bool h = false)
        {
            SetDomain(f);
            SetHandle(g);
            SetBoxed(h);
        }
        /// <summary>
        /// Two steps: the runtime returns the address of the box's data, then the struct is read
        /// from that address.
        /// </summary>
        public A Unbox<A>() where A : struct => GetDomain().ReadAs<A>(GetDomain().Execute<nint>(GetDomain().GetRequests().mono_object_unbox(GetHandle())));
        public obj UnboxTo(sys::Type f) => GetDomain().ReadObject(GetDomain().Execute<nint>(GetDomain().GetRequests().mono_object_unbox(GetHandle())), f);
        public A ToValue<A>() where A : struct
        {
            if (IsBoxed()) return Unbox<A>();
            var f = GetHandle();
            // When not boxed, the handle's own bits are reinterpreted as A; for example, a handle
            // holding 1, read as int, gives 1.
            return Unsafe.As<nint, A>(ref f);
        }
        /// <summary>
        /// When not boxed, the handle's own bits are taken as the type, as ToValue does.
        /// </summary>
        public obj ConvertTo(sys::Type f) => IsBoxed() ? UnboxTo(f) : typeof(ObjectValue).GetMethod(nameof(ToValue)).MakeGenericMethod(f).Invoke(this, null);
        public str GetStringValue() => GetDomain().ReadManagedString(GetHandle());
        public ManagedObject AsObject(TypeDescriptor2 klass = null) => new ClassObject(GetDomain(), klass, GetHandle());
        public T ToManagedObject<T>() where T : ManagedObject, new()
        {
            var o = new T();
            o.SetDomain(GetDomain());
            o.SetHandle(GetHandle());
            return o;
        }
        public ValueArray<A> ToValueArray<A>() where A : struct
        {
            var f = new ValueArray<A>(GetDomain());
            f.SetHandle(GetHandle());
            return f;
        }
        public ObjectArray<T> ToObjectArray<T>() where T : ManagedObject, new()
        {
            var f = new ObjectArray<T>(GetDomain());
            f.SetHandle(GetHandle());
            ((ArrayObject)f).SetElementSize(GetDomain().GetPointerSize());
            return f;
        }
    }
}
namespace Native
{
    public class FieldValueProperty : App.Controls.MemberAccessorBase, App.Controls.IValueAccessor<obj>
    {
        private Func<obj> getter;
        private FieldMember field;
        private sys::Type fieldType;
        public Func<obj> GetGetter() => getter;
        public FieldMember GetFieldMember() => field;
        public sys::Type GetFieldType() => fieldType;
        public FieldValueProperty(Func<obj> f, FieldMember g, sys::Type h)
        {
            getter = f;
            field = g;
            fieldType = h;
        }
        /// <summary>
        /// Throws when the delegate returns null, so a member is never read or written without a
        /// live target.
        /// </summary>
        public obj GetTarget() => GetGetter()() ?? throw new sys::InvalidOperationException(ErrorMessages.TargetMissing());
        public override obj Value
        {
            get
            {
                // A null read, or a declared type that is neither a value type nor string, is
                // shown as null.
                if (GetFieldMember().ReadNullable((ManagedObject)GetTarget()) is { } v)
                {
                    if (GetFieldType().IsValueType) return v.ConvertTo(GetFieldType());
                    if (GetFieldType() == typeof(str)) return v.GetStringValue();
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
        internal static obj ToDeclaredType(obj value, sys::Type type) => type.IsEnum ? sys::Convert.ChangeType(value, sys::Enum.GetUnderlyingType(type))
            : type.IsValueType || type == typeof(str) ? sys::Convert.ChangeType(value, type) : value;
    }
    public class PropertyValueProperty : App.Controls.MemberAccessorBase, App.Controls.IValueAccessor<obj>
    {
        private Func<obj> getter;
        private PropertyMember property;
        private sys::Type propertyType;
        public Func<obj> GetGetter() => getter;
        public PropertyMember GetPropertyMember() => property;
        public sys::Type GetPropertyType() => propertyType;
        public PropertyValueProperty(Func<obj> f, PropertyMember g, sys::Type h)
        {
            getter = f;
            property = g;
            propertyType = h;
        }
        public obj GetTarget() => GetGetter()() ?? throw new sys::InvalidOperationException(ErrorMessages.TargetMissing());
        public override obj Value
        {
            get
            {
                // Works like FieldValueProperty, but goes through the property's getter and setter
                // in the runtime.
                if (GetPropertyMember().ReadNullable((ManagedObject)GetTarget()) is { } v)
                {
                    if (GetPropertyType().IsValueType) return v.ConvertTo(GetPropertyType());
                    if (GetPropertyType() == typeof(str)) return v.GetStringValue();
                }
                return null;
            }
            set => GetPropertyMember().WriteValue((ManagedObject)GetTarget(), FieldValueProperty.ToDeclaredType(value, GetPropertyType()));
        }
    }
}
