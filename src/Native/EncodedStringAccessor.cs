/*
 * Fixed-length text field: it reads the raw bytes and decodes them with the chosen encoding, and
 * it writes text encoded the same way.
 */
using System.Text;
using Accessors;
using Editors;
using Resources;
using Utilities;

namespace Native;

public class EncodedStringAccessor : ByteField
{
	private readonly Encoding encoding;

	public Encoding GetEncoding()
	{
		return encoding;
	}

	public EncodedStringAccessor(Encoding encoding, int length, int offset = 0, int[] offsets = null, string label = null)
		: base(length, offset, offsets, label)
	{
		this.encoding = encoding;
	}

	public string ReadString(NativeObject instance)
	{
		// The byte-array read returns length bytes from the field's address.
		return DecodeBytes(Resolve(instance));
	}

	public bool WriteString(NativeObject instance, string value)
	{
		// A suffix from the string table is appended before the text is encoded.
		byte[] bytes = GetEncoding().GetBytes(value + StringTable.GetString155());
		return Write(instance, bytes);
	}

	public virtual string DecodeBytes(byte[] bytes)
	{
		return Helpers.TrimAtNull(GetEncoding().GetString(bytes));
	}
}
