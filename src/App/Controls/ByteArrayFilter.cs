/*
 * Byte-pattern filter whose field length equals the enabled pattern, so the enabled bytes and the
 * bytes read are compared one for one. The string constructor parses hex text and leaves the
 * disabled pattern null when none is given, which makes disabling write nothing.
 */
using System;
using Accessors;
using Editors;
using Native;
using Utilities;

namespace App.Controls;

public class ByteArrayFilter : ValueFilter<byte[]>
{
	public ByteArrayFilter(byte[] enable, byte[] disable = null, int offset = 0, int[] offsets = null, string label = null)
		: base(new ByteField(enable.Length, offset, offsets, label), enable, disable, label)
	{
	}

	public ByteArrayFilter(string enable, string disable = null, int offset = 0, int[] offsets = null, string label = null)
		: this(Helpers.HexToBytes(enable), (disable != null) ? Helpers.HexToBytes(disable) : null, offset, offsets, label)
	{
	}

	public override bool Resolve(NativeObject instance)
	{
		return MemoryExtensions.SequenceEqual((ReadOnlySpan<byte>)GetValue(), (ReadOnlySpan<byte>)GetField().Resolve(instance));
	}
}
