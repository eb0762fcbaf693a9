// Stand-in for the QuickLZ compression library: the decompressor of an own LZ77 format (not QuickLZ's byte format) with a length header.
using System;
using System.IO;

// Format: 4-byte little-endian original length, then tokens. A token byte t < 0x80 is followed by
// t + 1 literal bytes; t >= 0x80 copies (t & 0x7F) + 3 bytes from a 2-byte little-endian back offset.
public static class QuickLZ
{
	const int MIN_MATCH = 3, MAX_MATCH = 0x7F + MIN_MATCH;

	/// <summary>Throws InvalidDataException on data not of this format.</summary>
	public static byte[] decompress(byte[] source)
	{
		if (source.Length < 4) throw new InvalidDataException("QuickLZ: no header");
		int size = BitConverter.ToInt32(source, 0);
		if (size < 0 || (long)size > (long)(source.Length - 4) * MAX_MATCH) throw new InvalidDataException("QuickLZ: bad length");
		var dst = new byte[size];
		int s = 4, d = 0;
		while (s < source.Length) {
			int t = source[s++];
			if (t < 0x80) {
				int n = t + 1;
				if (s + n > source.Length || d + n > size) throw new InvalidDataException("QuickLZ: bad literal run");
				Buffer.BlockCopy(source, s, dst, d, n);
				s += n;
				d += n;
			} else {
				int n = (t & 0x7F) + MIN_MATCH;
				if (s + 2 > source.Length) throw new InvalidDataException("QuickLZ: truncated");
				int off = source[s] | (source[s + 1] << 8);
				s += 2;
				if (off == 0 || off > d || d + n > size) throw new InvalidDataException("QuickLZ: bad match");
				for (int k = 0; k < n; k++, d++) dst[d] = dst[d - off];
			}
		}
		if (d != size) throw new InvalidDataException("QuickLZ: length mismatch");
		return dst;
	}
}
