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
        /// The runtime that every call for this object goes through. It hides the base Handle, so
        /// the raw object pointer is read through base.Handle() or a cast to NativeObject.
        /// </summary>
        private MonoRuntime domain;
        public abstract ClassDescriptor GetClassDescriptor();
        public new MonoRuntime Handle() => domain;
        public void SetDomain(MonoRuntime f) => domain = f;
        public ManagedObject(MonoRuntime f, nint g)
        {
            SetDomain(f);
            SetHandle(g);
        }
        /// <summary>
        /// Checks the class descriptor, not the object pointer, and checks nothing when there is no
        /// descriptor.
        /// </summary>
        public new void ValidateHandle() => GetClassDescriptor()?.ThrowIfUnbound();
        /// <summary>
        /// Builds a second wrapper of type T over the same runtime and pointer, so no object is
        /// created inside the game.
        /// </summary>
        public T CloneAs<T>() where T : ManagedObject, new()
        {
            var t = new T();
            t.SetDomain(Handle());
            t.SetHandle(base.Handle());
            return t;
        }
        /// <summary>
        /// With no explicit name, the caller's member name is used, so a wrapper member named like
        /// the target method binds to it. The result is null when the descriptor or the method is
        /// missing.
        /// </summary>
        public BoundMethod BindMethod([CallerMemberName] str name = "") => GetClassDescriptor()?.FindMethod(name, -1)?.Bind(this);
        public ObjectValue InvokeMethod(str f, params obj[] args)
        {
            // A missing method is logged and gives null instead of throwing; exceptions raised by
            // the called method come from MethodMember.Invoke.
            var n = GetClassDescriptor()?.FindMethod(f, -1);
            if (n == null)
            {
                ConsoleLog.Error(GetClassDescriptor()?.Name + StringTable.GetString318() + f);
                return null;
            }
            return n.Invoke(this, args);
        }
        /// <summary>
        /// The null array means the call carries no arguments.
        /// </summary>
        public ObjectValue Call(str f) => InvokeMethod(f, (obj[])null);
    }
}
namespace Mapping
{
    public class ClassObject : ManagedObject
    {
        public readonly ClassDescriptor Descriptor;
        public override ClassDescriptor GetClassDescriptor() => Descriptor;
        public ClassObject(MonoRuntime f, ClassDescriptor g, nint h) : base(f, h) => Descriptor = g;
        public ClassObject() : this(null, null, IntPtr.Zero) { }
    }
    public abstract class ClassBinder : ManagedObject
    {
        public ClassBinder(MonoRuntime f = null, nint g = new()) : base(f, g) { }
        /// <summary>
        /// Returns null for a type without ClassMappingAttribute. The descriptor it builds collects
        /// fields, properties and methods from attributes on public members, plus a parent
        /// descriptor inherited from the base class.
        /// </summary>
        public static ClassDescriptor BuildClassDescriptor(Type f)
        {
            if (!(Attribute.GetCustomAttribute(f, typeof(ClassMappingAttribute)) is ClassMappingAttribute g)) return null;
            // A mapping with no Name takes the CLR type name.
            var h = Helpers.OrDefault(g.Name, f.Name);
            // A non-empty Namepath (the enclosing class) is put in front of the name, joined by the
            // runtime's nested-type separator.
            if (!string.IsNullOrEmpty(g.Namepath)) h = g.Namepath + StringTable.GetString393() + h;
            var i = new List<FieldMember>();
            var j = new List<PropertyMember>();
            var k = new List<MethodMember>();
            foreach (var m in f.GetProperties())
            {
                // One property can add both a field entry and a property entry when it carries
                // both attributes.
                if (Attribute.GetCustomAttribute(m, typeof(PropertyBindingAttribute)) is PropertyBindingAttribute n)
                {
                    var field = new FieldMember(Helpers.OrDefault(n.Name, m.Name));
                    field.SetStatic(n.Static);
                    i.Add(field);
                }
                if (Attribute.GetCustomAttribute(m, typeof(PropertyNameAttribute)) is PropertyNameAttribute o) j.Add(new PropertyMember(Helpers.OrDefault(o.Name, m.Name)));
            }
            foreach (var m in f.GetMethods())
            {
                if (Attribute.GetCustomAttribute(m, typeof(MethodBindingAttribute)) is MethodBindingAttribute p)
                {
                    var method = new MethodMember(Helpers.OrDefault(p.Name, m.Name));
                    method.SetCompile(p.Compile);
                    // The parameter count is taken from the CLR method's own signature.
                    method.SetParameterCount(m.GetParameters().Length);
                    k.Add(method);
                }
            }
            var l = f.BaseType;
            ClassDescriptor q = null;
            // The parent descriptor is read from the static Descriptor field of a concrete
            // ClassBinder base class. An abstract base, or a base outside ClassBinder, leaves
            // Parent null.
            if (l != null && l.IsSubclassOf(typeof(ClassBinder)) && !l.IsAbstract) q = l.GetField(StringTable.GetString394())?.GetValue(null) as ClassDescriptor;
            var r = new ClassDescriptor { Name = h };
            r.SetNamespace(g.Namespace);
            r.SetNeedsVtable(g.NeedVtable);
            r.Parent = q;
            r.SetFields(i.ToArray());
            r.SetProperties(j.ToArray());
            r.SetMethods(k.ToArray());
            return r;
        }
    }
}
