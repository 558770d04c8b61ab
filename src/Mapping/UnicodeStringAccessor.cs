/*
 * UTF-16 text field that cuts its bytes at the first aligned pair of zero bytes before decoding.
 */
using System.Text;
using Annotations;
using Native;

namespace Mapping;

public class UnicodeStringAccessor : EncodedStringAccessor
{
	public UnicodeStringAccessor(int length, int offset = 0, int[] offsets = null, string label = null)
		: base(Encoding.Unicode, length, offset, offsets, label)
	{
	}

	public override string DecodeBytes(byte[] bytes)
	{
		// Steps two bytes at a time because single zero bytes occur inside characters: 41 00 42 00
		// 00 00 7A 00 is cut at index 4, giving "AB".
		for (int i = 0; i < bytes.Length; i += 2)
		{
			if (bytes[i] == 0 && bytes[i + 1] == 0)
			{
				bytes = ArraySlicer.Slice(bytes, new SliceRange(0, i));
				break;
			}
		}
		return base.DecodeBytes(bytes);
	}
}
