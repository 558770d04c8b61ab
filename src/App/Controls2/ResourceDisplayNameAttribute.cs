/*
 * Display-name attribute whose text comes from calling a public static method, named by a resource
 * string, on a given type, with the property name as its only argument.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace App.Controls2
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
    public class ResourceDisplayNameAttribute : DisplayNameAttribute
    {
        public ResourceDisplayNameAttribute(Type type, string propertyName) : base(LookupDisplayName(type, propertyName))
        {
        }

        public static string LookupDisplayName(Type type, string name)
        {
            var method = type.GetMethod(Resources.StringTable.GetString251(), BindingFlags.Static | BindingFlags.Public);
            var result = method?.Invoke(null, new object[] { name }) as string;

            // This runs in the attribute constructor, so a missing method or a non-string result
            // throws when the attribute is read through reflection.
            if (result == null)
                throw new Exception(Resources.StringTable.GetString252());

            return result;
        }
    }
}
