// Stand-in for the LZMAtools plugin: LZMA compression of byte arrays, handed on to SharpCompress.
// Format as the LZMA SDK's .lzma: 5 property bytes, 8-byte little-endian uncompressed length, LZMA stream.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

public static class LZMAtools
{
	public static byte[] CompressByteArrayToLZMAByteArray(byte[] inByteArray)
	{
		MemoryStream packed = new MemoryStream();
		byte[] props;
		using (LzmaStream lzma = new LzmaStream(new LzmaEncoderProperties(), false, packed))
		{
			props = lzma.Properties;
			lzma.Write(inByteArray, 0, inByteArray.Length);
		}
		byte[] body = packed.ToArray();
		MemoryStream res = new MemoryStream();
		res.Write(props, 0, 5);
		long len = inByteArray.Length;
		for (int i = 0; i < 8; i++)
			res.WriteByte((byte)(len >> (8 * i)));
		res.Write(body, 0, body.Length);
		return res.ToArray();
	}

	public static byte[] DecompressLZMAByteArrayToByteArray(byte[] inByteArray)
	{
		if (inByteArray == null || inByteArray.Length < 13)
			throw new ArgumentException("Not LZMA data: the header is missing");
		byte[] props = new byte[5];
		Array.Copy(inByteArray, 0, props, 0, 5);
		long len = 0;
		for (int i = 0; i < 8; i++)
			len |= (long)inByteArray[5 + i] << (8 * i);
		if (len == 0)
			return new byte[0];
		// all ones (-1): size unknown, the stream ends with an end marker
		MemoryStream input = new MemoryStream(inByteArray, 13, inByteArray.Length - 13);
		MemoryStream output = new MemoryStream();
		using (LzmaStream lzma = new LzmaStream(props, input, input.Length, len))
		{
			byte[] buf = new byte[65536];
			int n;
			while ((n = lzma.Read(buf, 0, buf.Length)) > 0)
				output.Write(buf, 0, n);
		}
		return output.ToArray();
	}
}
