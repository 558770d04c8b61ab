/*
 * Prints the element type behind a static field of a native object type, using TypeNames for the
 * eight integer primitives and the runtime type name for anything else.
 */
using Native;
using Resources;
using Utilities;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace App.Codegen
{
	public static class PrimitiveNames
	{
		public static Dictionary<Type, string> TypeNames = new Dictionary<Type, string>
		{
			{
				typeof(byte),
				StringTable.GetString215()
			},
			{
				typeof(sbyte),
				StringTable.GetString216()
			},
			{
				typeof(short),
				StringTable.GetString217()
			},
			{
				typeof(ushort),
				StringTable.GetString218()
			},
			{
				typeof(int),
				StringTable.GetString219()
			},
			{
				typeof(uint),
				StringTable.GetString220()
			},
			{
				typeof(long),
				StringTable.GetString221()
			},
			{
				typeof(ulong),
				StringTable.GetString222()
			}
		};

		/// <summary>
		/// Throws ArgumentException when type does not derive from NativeObject and
		/// MissingMemberException when no field is found; a field that is found but is not static
		/// prints nothing.
		/// </summary>
		public static void CheckStaticField(Type type, string fieldName)
		{
			if (!GeneralExtensions.IsSubtypeOf(type, typeof(NativeObject)))
			{
				throw new ArgumentException(string.Format(StringTable.GetString212(), type, StringTable.GetString213()));
			}
			FieldInfo fieldInfo = ReflectionExtensions.FindField(type, fieldName, null) ?? throw new MissingMemberException(string.Format(StringTable.GetString214(), type, fieldName));
			if (fieldInfo.IsStatic)
			{
				// Reads the field's current value and takes its first generic argument, so the
				// value must be non-null and of a generic type; a value generic over ushort prints
				// the name mapped to ushort.
				Type elementType = fieldInfo.GetValue(null).GetType().GetGenericArguments()[0];
				Console.WriteLine(DictionaryExtensions.GetOrFallback(TypeNames, elementType, elementType.Name));
			}
		}
	}
}
