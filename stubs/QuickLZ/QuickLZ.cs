// Stand-in for the QuickLZ compression library: an own LZ77 codec (not QuickLZ's byte format) with a length header.
using System;
using System.Collections.Generic;
using System.IO;

// Format: 4-byte little-endian original length, then tokens. A token byte t < 0x80 is followed by
// t + 1 literal bytes; t >= 0x80 copies (t & 0x7F) + 3 bytes from a 2-byte little-endian back offset.
public static class QuickLZ
{
	const int MIN_MATCH = 3, MAX_MATCH = 0x7F + MIN_MATCH, MAX_LITERALS = 0x80, WINDOW = 0xFFFF;

	public static byte[] compress(byte[] source, int level)
	{
		var o = new MemoryStream();
		o.Write(BitConverter.GetBytes(source.Length), 0, 4);
		var last = new Dictionary<int, int>();
		int lit_start = 0, i = 0;
		while (i < source.Length) {
			int len = 0, off = 0;
			if (i + MIN_MATCH <= source.Length) {
				int key = source[i] | (source[i + 1] << 8) | (source[i + 2] << 16);
				int prev;
				if (last.TryGetValue(key, out prev) && i - prev <= WINDOW) {
					while (len < MAX_MATCH && i + len < source.Length && source[prev + len] == source[i + len]) len++;
					off = i - prev;
				}
				last[key] = i;
			}
			if (len < MIN_MATCH) {
				i++;
				continue;
			}
			flush_literals(o, source, lit_start, i);
			o.WriteByte((byte)(0x80 | (len - MIN_MATCH)));
			o.WriteByte((byte)off);
			o.WriteByte((byte)(off >> 8));
			i += len;
			lit_start = i;
		}
		flush_literals(o, source, lit_start, source.Length);
		return o.ToArray();
	}

	static void flush_literals(MemoryStream o, byte[] source, int from, int to)
	{
		while (from < to) {
			int n = Math.Min(MAX_LITERALS, to - from);
			o.WriteByte((byte)(n - 1));
			o.Write(source, from, n);
			from += n;
		}
	}

	/// <summary>Throws InvalidDataException on data compress did not produce.</summary>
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
