/*
 * Describes a class of a game's Mono runtime by names: its namespace and name, its fields,
 * properties and methods (FieldMember, PropertyMember, MethodMember) and the descriptor of its base
 * class. Bind looks each of them up in a runtime and gives each member its handle there; a
 * descriptor whose class the runtime has not is left unbound. FindMethod looks a method up here and
 * then in the parent. The mapping attributes say how ClassBinder builds a descriptor from a class.
 */
using System;
using System.Linq;
using Editors;
using Native;

namespace Mapping
{
    public class ClassDescriptor
    {
        private string nameSpace;
        private bool needsVtable;
        private FieldMember[] fields = new FieldMember[0];
        private PropertyMember[] properties = new PropertyMember[0];
        private MethodMember[] methods = new MethodMember[0];
        private IntPtr klass;
        private IntPtr vtable;

        public string Name { get; set; }

        public ClassDescriptor Parent { get; set; }

        public void SetNamespace(string value) => nameSpace = value;

        public void SetNeedsVtable(bool value) => needsVtable = value;

        public FieldMember[] GetFields() => fields;

        public void SetFields(FieldMember[] value) => fields = value;

        public PropertyMember[] GetProperties() => properties;

        public void SetProperties(PropertyMember[] value) => properties = value;

        public void SetMethods(MethodMember[] value) => methods = value;

        /// <summary>The class's vtable in the runtime, which static fields are reached through.</summary>
        public IntPtr GetVtable() => vtable;

        public void ThrowIfUnbound()
        {
            if (klass == IntPtr.Zero) throw new InvalidOperationException(Name);
        }

        /// <summary>The method of this name, and of this many parameters unless paramCount is -1.</summary>
        public MethodMember FindMethod(string name, int paramCount)
            => methods.FirstOrDefault(m => ((NamedMember)m).GetName() == name && (paramCount == -1 || m.GetParameterCount() == paramCount)) ?? Parent?.FindMethod(name, paramCount);

        /// <summary>Looks the class and its members up in the runtime; the vtable is made when the class needs one or has a static field.</summary>
        public void Bind(MonoRuntime runtime)
        {
            Parent?.Bind(runtime);
            MonoRequests requests = runtime.GetRequests();
            klass = runtime.Execute(requests.mono_class_from_name(IntPtr.Zero, nameSpace ?? "", Name ?? ""));
            if (klass == IntPtr.Zero) return;
            if (needsVtable || fields.Any(f => f.IsStatic())) vtable = runtime.Execute(requests.mono_class_vtable(runtime.Execute(requests.mono_domain_get()), klass));
            foreach (FieldMember field in fields) ((Native.NativeObject)field).SetHandle(runtime.Execute(requests.mono_class_get_field_from_name(klass, ((NamedMember)field).GetName())));
            foreach (PropertyMember property in properties) property.SetHandle(runtime.Execute(requests.mono_class_get_property_from_name(klass, property.GetName())));
            foreach (MethodMember method in methods) ((Native.NativeObject)method).SetHandle(runtime.Execute(requests.mono_class_get_method_from_name(klass, ((NamedMember)method).GetName(), method.GetParameterCount())));
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ClassMappingAttribute : Attribute
    {
        public string Name { get; set; }

        public string Namepath { get; set; }

        public string Namespace { get; set; }

        public bool NeedVtable { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyBindingAttribute : Attribute
    {
        public string Name { get; set; }

        public bool Static { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyNameAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class MethodBindingAttribute : Attribute
    {
        public string Name { get; set; }

        public bool Compile { get; set; }
    }
}
