/*
 * Stand-in for a game's Mono runtime: the Mono runtime this tool runs on, whose exported mono_*
 * functions (DllImport "__Internal") execute the requests on objects in this process. Objects the
 * "game" hands out are pinned (Pin), so their addresses stay valid while the tool reads them as
 * memory; so are the strings made for the tool. mono_class_from_name with no image looks the class
 * up in every loaded assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lib.Hack.Native.Mono
{
    public static class MonoExports
    {
        private static readonly List<GCHandle> Pinned = new List<GCHandle>();

        /// <summary>Pins a game object and gives its address (the MonoObject*).</summary>
        public static IntPtr Pin(object obj)
        {
            if (obj == null) return IntPtr.Zero;
            Pinned.Add(GCHandle.Alloc(obj, GCHandleType.Pinned));
            return Unsafe.As<object, IntPtr>(ref obj);
        }

        /// <summary>The object at a game address.</summary>
        public static object Target(IntPtr address) => address == IntPtr.Zero ? null : Unsafe.As<IntPtr, object>(ref address);

        public static IntPtr Call(string function, IntPtr[] a)
        {
            switch (function)
            {
                case "mono_array_length": return mono_array_length(a[0]);
                case "mono_array_addr_with_size": return mono_array_addr_with_size(a[0], (int)a[1], (UIntPtr)(ulong)a[2]);
                case "mono_object_unbox": return mono_object_unbox(a[0]);
                case "mono_field_get_value": mono_field_get_value(a[0], a[1], a[2]); return IntPtr.Zero;
                case "mono_field_static_get_value": mono_field_static_get_value(a[0], a[1], a[2]); return IntPtr.Zero;
                case "mono_field_set_value": mono_field_set_value(a[0], a[1], a[2]); return IntPtr.Zero;
                case "mono_field_static_set_value": mono_field_static_set_value(a[0], a[1], a[2]); return IntPtr.Zero;
                case "mono_property_get_value": return Keep(mono_property_get_value(a[0], a[1], a[2], a[3]));
                case "mono_property_set_value": mono_property_set_value(a[0], a[1], a[2], a[3]); return IntPtr.Zero;
                case "mono_runtime_invoke": return Keep(mono_runtime_invoke(a[0], a[1], a[2], a[3]));
                case "mono_domain_get": return mono_domain_get();
                case "mono_string_new": return Keep(mono_string_new(a[0], a[1]));
                case "mono_object_get_class": return mono_object_get_class(a[0]);
                case "mono_class_is_valuetype": return (IntPtr)mono_class_is_valuetype(a[0]);
                case "mono_class_from_name": return ClassFromName(a[0], Marshal.PtrToStringAnsi(a[1]), Marshal.PtrToStringAnsi(a[2]));
                case "mono_class_vtable": return mono_class_vtable(a[0], a[1]);
                case "mono_class_get_field_from_name": return mono_class_get_field_from_name(a[0], a[1]);
                case "mono_class_get_property_from_name": return mono_class_get_property_from_name(a[0], a[1]);
                case "mono_class_get_method_from_name": return mono_class_get_method_from_name(a[0], a[1], (int)a[2]);
                default: throw new EntryPointNotFoundException(function);
            }
        }

        /// <summary>Keeps an object the runtime made for the tool where it is.</summary>
        private static IntPtr Keep(IntPtr obj) => obj == IntPtr.Zero ? obj : Pin(Target(obj));

        private static IntPtr ClassFromName(IntPtr image, string nameSpace, string name)
        {
            string fullName = nameSpace.Length == 0 ? name : nameSpace + "." + name;
            // A non-zero image always gives zero here, unlike Mono's mono_class_from_name, which
            // looks the class up in that image. Only a zero image finds a class, by its full name,
            // in the first loaded assembly that has a type of that name.
            Type type = image != IntPtr.Zero ? null : AppDomain.CurrentDomain.GetAssemblies().Select(asm => asm.GetType(fullName)).FirstOrDefault(t => t != null);
            return type == null ? IntPtr.Zero : mono_class_from_mono_type(type.TypeHandle.Value);
        }

        [DllImport("__Internal")] private static extern IntPtr mono_array_length(IntPtr array);
        [DllImport("__Internal")] private static extern IntPtr mono_array_addr_with_size(IntPtr array, int size, UIntPtr index);
        [DllImport("__Internal")] private static extern IntPtr mono_object_unbox(IntPtr obj);
        [DllImport("__Internal")] private static extern void mono_field_get_value(IntPtr obj, IntPtr field, IntPtr value);
        [DllImport("__Internal")] private static extern void mono_field_static_get_value(IntPtr vtable, IntPtr field, IntPtr value);
        [DllImport("__Internal")] private static extern void mono_field_set_value(IntPtr obj, IntPtr field, IntPtr value);
        [DllImport("__Internal")] private static extern void mono_field_static_set_value(IntPtr vtable, IntPtr field, IntPtr value);
        [DllImport("__Internal")] private static extern IntPtr mono_property_get_value(IntPtr prop, IntPtr obj, IntPtr parameters, IntPtr exc);
        [DllImport("__Internal")] private static extern void mono_property_set_value(IntPtr prop, IntPtr obj, IntPtr parameters, IntPtr exc);
        [DllImport("__Internal")] private static extern IntPtr mono_runtime_invoke(IntPtr method, IntPtr obj, IntPtr parameters, IntPtr exc);
        [DllImport("__Internal")] private static extern IntPtr mono_domain_get();
        [DllImport("__Internal")] private static extern IntPtr mono_string_new(IntPtr domain, IntPtr text);
        [DllImport("__Internal")] private static extern IntPtr mono_object_get_class(IntPtr obj);
        [DllImport("__Internal")] private static extern int mono_class_is_valuetype(IntPtr klass);
        [DllImport("__Internal")] private static extern IntPtr mono_class_from_mono_type(IntPtr type);
        [DllImport("__Internal")] private static extern IntPtr mono_class_vtable(IntPtr domain, IntPtr klass);
        [DllImport("__Internal")] private static extern IntPtr mono_class_get_field_from_name(IntPtr klass, IntPtr name);
        [DllImport("__Internal")] private static extern IntPtr mono_class_get_property_from_name(IntPtr klass, IntPtr name);
        [DllImport("__Internal")] private static extern IntPtr mono_class_get_method_from_name(IntPtr klass, IntPtr name, int paramCount);
    }
}
