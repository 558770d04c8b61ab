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
        public static FieldInfo FindField(this Type f, string g, Type stopType = null)
        {
            var i = f.GetField(g);
            if (i != null) return i;
            // The loop starts at f again, so its first pass repeats the direct lookup. stopType
            // itself is never searched.
            for (var t = f; t != null && t != stopType; t = t.BaseType)
            {
                i = t.GetField(g);
                if (i != null) break;
            }
            return i;
        }

        public static PropertyInfo FindProperty(this Type f, string g,
            Type stopType = null)
        {
            var i = f.GetProperty(g);
            if (i != null) return i;
            for (var t = f; t != null && t != stopType; t = t.BaseType)
            {
                i = t.GetProperty(g);
                if (i != null) break;
            }
            return i;
        }
    }
}
