using System;
using System.Security.Cryptography;
using System.Text;

namespace Tallelio.Alex.Cryptography
{
	/// <summary>
	/// AES-256-CBC (key = SHA-256 of the given key bytes, random IV stored in front), as base64.
	/// A VARCHAR(100) column holds up to 47 bytes of UTF-8 text, VARCHAR(200) up to 127.
	/// </summary>
	public static class AlexCrypto {
		public static string EncryptString(string plain, byte[] key) {
			using (Aes aes = CreateAes(key)) {
				byte[] data = Encoding.UTF8.GetBytes(plain);
				byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
				byte[] result = new byte[16 + cipher.Length];
				aes.IV.CopyTo(result, 0);
				cipher.CopyTo(result, 16);
				return Convert.ToBase64String(result);
			}
		}

		public static string DecryptString(string cipher, byte[] key) {
			byte[] data = Convert.FromBase64String(cipher);
			using (Aes aes = CreateAes(key)) {
				byte[] iv = new byte[16];
				Array.Copy(data, iv, 16);
				aes.IV = iv;
				return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16));
			}
		}

		static Aes CreateAes(byte[] key) {
			Aes aes = Aes.Create();
			using (SHA256 sha = SHA256.Create())
				aes.Key = sha.ComputeHash(key);
			return aes;
		}
	}
}
