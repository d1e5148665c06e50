/*
 * Encode reads each 4-byte group as a big-endian number and writes it as five base-85 digits,
 * shortening the last group. Decode reverses this, skips whitespace and expands 'z'. No delimiters
 * are written.
 */
using System;
using System.IO;
using System.Text;

namespace Daldefen.Common
{
	/// <summary>
	/// Ascii85 (base-85 in the characters '!' to 'u', a zero group written as 'z') of a byte array.
	/// </summary>
	public class Ascii85
	{
		public string Encode(byte[] data)
		{
			var result = new StringBuilder(data.Length * 5 / 4 + 5);
			for (var i = 0; i < data.Length; i += 4)
			{
				var count = Math.Min(4, data.Length - i);
				uint tuple = 0;
				for (var j = 0; j < 4; j++)
				{
					tuple = (tuple << 8) | (j < count ? data[i + j] : (byte)0);
				}
				if (tuple == 0 && count == 4)
				{
					result.Append('z');
					continue;
				}
				var chars = new char[5];
				for (var j = 4; j >= 0; j--)
				{
					chars[j] = (char)('!' + tuple % 85);
					tuple /= 85;
				}
				// A final group of n bytes keeps only n + 1 characters; for example, 2 trailing
				// bytes give 3 characters, which Decode pads back out.
				result.Append(chars, 0, count + 1);
			}
			return result.ToString();
		}

		public byte[] Decode(string text)
		{
			var output = new MemoryStream(text.Length * 4 / 5 + 4);
			var group = new int[5];
			var count = 0;
			foreach (var c in text)
			{
				if (char.IsWhiteSpace(c))
				{
					continue;
				}
				if (c == 'z' && count == 0)
				{
					output.Write(new byte[4], 0, 4);
					continue;
				}
				if (c < '!' || c > 'u')
				{
					throw new FormatException("Invalid Ascii85 character '" + c + "'.");
				}
				group[count++] = c - '!';
				if (count == 5)
				{
					WriteGroup(output, group, 4);
					count = 0;
				}
			}
			// A single leftover character carries no whole byte, so it is rejected; two to four
			// characters give one to three bytes.
			if (count == 1)
			{
				throw new FormatException("Invalid Ascii85 length.");
			}
			if (count > 0)
			{
				for (var j = count; j < 5; j++)
				{
					// Padding with the highest digit, 'u', rounds the value up, so the kept high
					// bytes come out as they were encoded despite the dropped digits.
					group[j] = 84;
				}
				WriteGroup(output, group, count - 1);
			}
			return output.ToArray();
		}

		private static void WriteGroup(Stream output, int[] group, int bytes)
		{
			ulong tuple = 0;
			for (var j = 0; j < 5; j++)
			{
				tuple = tuple * 85 + (uint)group[j];
			}
			// Five digits can reach 85^5 − 1 = 4437053124, which is above 2^32 − 1, so such groups
			// are rejected.
			if (tuple > uint.MaxValue)
			{
				throw new FormatException("Invalid Ascii85 group.");
			}
			for (var j = 0; j < bytes; j++)
			{
				output.WriteByte((byte)(tuple >> (24 - 8 * j)));
			}
		}
	}
}
