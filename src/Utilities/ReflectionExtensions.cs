/*
 * Look up a public field or property by name, first on the type itself, then up through its base
 * types. The walk stops before stopType or at the top of the hierarchy and returns null if nothing
 * is found.
 */
using System;
using System.Reflection;

namespace Utilities
{
    public static class ReflectionExtensions
    {
        public static FieldInfo FindField(this Type type, string name, Type stopType = null)
        {
            var field = type.GetField(name);
            if (field != null) return field;
            // The loop starts at type again, so its first pass repeats the direct lookup. stopType
            // itself is never searched.
            for (var t = type; t != null && t != stopType; t = t.BaseType)
            {
                field = t.GetField(name);
                if (field != null) break;
            }
            return field;
        }

        public static PropertyInfo FindProperty(this Type type, string name,
            Type stopType = null)
        {
            var property = type.GetProperty(name);
            if (property != null) return property;
            for (var t = type; t != null && t != stopType; t = t.BaseType)
            {
                property = t.GetProperty(name);
                if (property != null) break;
            }
            return property;
        }
    }
}
