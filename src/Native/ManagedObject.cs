/*
 * Wraps a pointer to an object in the game's Mono runtime together with the runtime it belongs to,
 * and lets subclasses call methods by name through a type descriptor. ManagedObject leaves the
 * descriptor to subclasses. ClassObject carries a descriptor handed to it, while ClassBinder
 * subclasses build theirs once from their own attributes through BuildClassDescriptor. Calls look
 * a method up by name in the descriptor, then bind it or invoke it against this object's handle,
 * and return an ObjectValue.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Accessors;
using Mapping;
using Native;
using Lib.Hack.Native.Mono;
using Editors;
using Resources;
using Utilities;
using obj = System.Object;
using str = System.String;
using num = System.Int32;
namespace Native
{
    public abstract class ManagedObject : Native.NativeObject
    {
        /// <summary>
        /// The runtime that every call for this object goes through; the raw object pointer is
        /// read through Handle().
        /// </summary>
        private MonoRuntime domain;
        public abstract ClassDescriptor GetClassDescriptor();
        public MonoRuntime GetDomain() => domain;
        public void SetDomain(MonoRuntime runtime) => domain = runtime;
        public ManagedObject(MonoRuntime runtime, nint handle)
        {
            SetDomain(runtime);
            SetHandle(handle);
        }
        /// <summary>
        /// Checks the class descriptor, not the object pointer, and checks nothing when there is no
        /// descriptor.
        /// </summary>
        public void ValidateDescriptor() => GetClassDescriptor()?.ThrowIfUnbound();
        /// <summary>
        /// Builds a second wrapper of type T over the same runtime and pointer, so no object is
        /// created inside the game.
        /// </summary>
        public T CloneAs<T>() where T : ManagedObject, new()
        {
            var clone = new T();
            clone.SetDomain(GetDomain());
            clone.SetHandle(base.Handle());
            return clone;
        }
        /// <summary>
        /// With no explicit name, the caller's member name is used, so a wrapper member named like
        /// the target method binds to it. The result is null when the descriptor or the method is
        /// missing.
        /// </summary>
        public BoundMethod BindMethod([CallerMemberName] str name = "") => GetClassDescriptor()?.FindMethod(name, -1)?.Bind(this);
        public ObjectValue InvokeMethod(str name, params obj[] args)
        {
            // A missing method is logged and gives null instead of throwing; exceptions raised by
            // the called method come from MethodMember.Invoke.
            var method = GetClassDescriptor()?.FindMethod(name, -1);
            if (method == null)
            {
                ConsoleLog.Error(GetClassDescriptor()?.Name + StringTable.GetString318() + name);
                return null;
            }
            return method.Invoke(this, args);
        }
        /// <summary>
        /// The null array means the call carries no arguments.
        /// </summary>
        public ObjectValue Call(str name) => InvokeMethod(name, (obj[])null);
    }
}
namespace Mapping
{
    public class ClassObject : ManagedObject
    {
        public readonly ClassDescriptor Descriptor;
        public override ClassDescriptor GetClassDescriptor() => Descriptor;
        public ClassObject(MonoRuntime runtime, ClassDescriptor descriptor, nint handle) : base(runtime, handle) => Descriptor = descriptor;
        public ClassObject() : this(null, null, IntPtr.Zero) { }
    }
    public abstract class ClassBinder : ManagedObject
    {
        public ClassBinder(MonoRuntime runtime = null, nint handle = new()) : base(runtime, handle) { }
        /// <summary>
        /// Returns null for a type without ClassMappingAttribute. The descriptor it builds collects
        /// fields, properties and methods from attributes on public members, plus a parent
        /// descriptor inherited from the base class.
        /// </summary>
        public static ClassDescriptor BuildClassDescriptor(Type type)
        {
            if (!(Attribute.GetCustomAttribute(type, typeof(ClassMappingAttribute)) is ClassMappingAttribute mapping)) return null;
            // A mapping with no Name takes the CLR type name.
            var name = Helpers.OrDefault(mapping.Name, type.Name);
            // A non-empty Namepath (the enclosing class) is put in front of the name, joined by the
            // runtime's nested-type separator.
            if (!string.IsNullOrEmpty(mapping.Namepath)) name = mapping.Namepath + StringTable.GetString393() + name;
            var fields = new List<FieldMember>();
            var properties = new List<PropertyMember>();
            var methods = new List<MethodMember>();
            foreach (var property in type.GetProperties())
            {
                // One property can add both a field entry and a property entry when it carries
                // both attributes.
                if (Attribute.GetCustomAttribute(property, typeof(PropertyBindingAttribute)) is PropertyBindingAttribute binding)
                {
                    var field = new FieldMember(Helpers.OrDefault(binding.Name, property.Name));
                    field.SetStatic(binding.Static);
                    fields.Add(field);
                }
                if (Attribute.GetCustomAttribute(property, typeof(PropertyNameAttribute)) is PropertyNameAttribute propertyName) properties.Add(new PropertyMember(Helpers.OrDefault(propertyName.Name, property.Name)));
            }
            foreach (var clrMethod in type.GetMethods())
            {
                if (Attribute.GetCustomAttribute(clrMethod, typeof(MethodBindingAttribute)) is MethodBindingAttribute methodBinding)
                {
                    var method = new MethodMember(Helpers.OrDefault(methodBinding.Name, clrMethod.Name));
                    method.SetCompile(methodBinding.Compile);
                    // The parameter count is taken from the CLR method's own signature.
                    method.SetParameterCount(clrMethod.GetParameters().Length);
                    methods.Add(method);
                }
            }
            var baseType = type.BaseType;
            ClassDescriptor parent = null;
            // The parent descriptor is read from the static Descriptor field of a concrete
            // ClassBinder base class. An abstract base, or a base outside ClassBinder, leaves
            // Parent null.
            if (baseType != null && baseType.IsSubclassOf(typeof(ClassBinder)) && !baseType.IsAbstract) parent = baseType.GetField(StringTable.GetString394())?.GetValue(null) as ClassDescriptor;
            var descriptor = new ClassDescriptor { Name = name };
            descriptor.SetNamespace(mapping.Namespace);
            descriptor.SetNeedsVtable(mapping.NeedVtable);
            descriptor.Parent = parent;
            descriptor.SetFields(fields.ToArray());
            descriptor.SetProperties(properties.ToArray());
            descriptor.SetMethods(methods.ToArray());
            return descriptor;
        }
    }
}
