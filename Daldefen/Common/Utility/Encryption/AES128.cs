using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Daldefen.Common.Utility.Encryption
{
	/// <summary>
	/// AES-128 (CBC, PKCS7) of a text under a shared key: the key text's SHA-256 gives the 16 key bytes;
	/// the result is the random IV followed by the cipher text, in URL-safe Base64.
	/// </summary>
	public static class AES128
	{
		public static string Encrypt(string plainText, string key)
		{
			using (var aes = Aes.Create())
			{
				aes.KeySize = 128;
				aes.Key = DeriveKey(key);
				aes.GenerateIV();
				using (var output = new MemoryStream())
				{
					output.Write(aes.IV, 0, aes.IV.Length);
					using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
					{
						var data = Encoding.UTF8.GetBytes(plainText);
						crypto.Write(data, 0, data.Length);
					}
					return Convert.ToBase64String(output.ToArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_');
				}
			}
		}

		private static byte[] DeriveKey(string key)
		{
			using (var sha = SHA256.Create())
			{
				var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
				var result = new byte[16];
				Array.Copy(hash, result, 16);
				return result;
			}
		}
	}
}
