/*
 * Compress runs the data through SharpCompress's encoder into a buffer, then writes the property
 * bytes, the length and the buffer. Decompress splits that 13-byte header off, feeds the rest to
 * the decoder with the stored length, and rejects output of any other length.
 */
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace Daldefen.Common
{
	/// <summary>
	/// LZMA in the .lzma layout (5 property bytes, the 8-byte length, the stream), by SharpCompress's coder.
	/// </summary>
	public static class Lzma
	{
		public static byte[] Compress(byte[] data)
		{
			using (var output = new MemoryStream())
			{
				byte[] properties;
				using (var body = new MemoryStream())
				{
					using (var lzma = new LzmaStream(new LzmaEncoderProperties(), false, body))
					{
						lzma.Write(data, 0, data.Length);
						// Properties is read while the coder stream is still open, and the body is
						// read only after the stream is disposed, which finishes the compressed
						// data.
						properties = lzma.Properties;
					}
					output.Write(properties, 0, properties.Length);
					// BitConverter uses the machine's byte order, and Decompress reads the length
					// back the same way.
					output.Write(BitConverter.GetBytes((long)data.Length), 0, 8);
					var compressed = body.ToArray();
					output.Write(compressed, 0, compressed.Length);
				}
				return output.ToArray();
			}
		}

		public static byte[] Decompress(byte[] data)
		{
			if (data == null || data.Length < 13)
			{
				throw new InvalidDataException("Too short for an LZMA stream.");
			}
			var properties = new byte[5];
			Array.Copy(data, properties, 5);
			var length = BitConverter.ToInt64(data, 5);
			using (var input = new MemoryStream(data, 13, data.Length - 13))
			using (var lzma = new LzmaStream(properties, input, data.Length - 13, length))
			using (var output = new MemoryStream())
			{
				lzma.CopyTo(output);
				if (output.Length != length)
				{
					throw new InvalidDataException("The LZMA stream ends early.");
				}
				return output.ToArray();
			}
		}
	}
}
