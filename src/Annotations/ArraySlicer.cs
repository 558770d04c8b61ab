/*
 * Copies the range-selected part of an array into a new array; SliceRange works out the offset and
 * length and throws if they don't fit the source.
 */
using System;
using Resources;

namespace Annotations
{
	internal static class ArraySlicer
	{
		public static T[] Slice<T>(T[] array, SliceRange range)
		{
			if (array == null)
			{
				throw new ArgumentNullException(StringTable.GetString5());
			}
			ValueTuple<int, int> offsetAndLength = range.GetOffsetAndLength(array.Length);
			int offset = offsetAndLength.Item1;
			int length = offsetAndLength.Item2;
			// A covariant array, such as a string[] passed as object[], is copied into an array of
			// the source's real element type, so the result keeps that runtime type.
			if (default(T) != null || typeof(T[]) == array.GetType())
			{
				if (length == 0)
				{
					return Array.Empty<T>();
				}
				T[] result = new T[length];
				Array.Copy(array, offset, result, 0, length);
				return result;
			}
			else
			{
				T[] typedResult = (T[])Array.CreateInstance(array.GetType().GetElementType(), length);
				Array.Copy(array, offset, typedResult, 0, length);
				return typedResult;
			}
		}
	}
}
