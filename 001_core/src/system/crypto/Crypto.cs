using System;
using System.IO;
using System.IO.Hashing;
using System.Security.Cryptography;
using System.Text;

namespace core.system.crypto {
	/// <summary>
	/// Key hashing, AES for CryptoCache and the file hash that agrees with the bundle index.
	/// </summary>
	public static class Crypto {
		/// <summary>
		/// Lowercase hex MD5 of the UTF-8 key: stable across runs and safe as a file name. A null
		/// key throws.
		/// </summary>
		public static string GetHashKeyByUniqueValue(string key) {
			return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(key)));
		}

		// AES-256-GCM keyed from the first 32 characters; the output is nonce | tag | cipher text,
		// so a wrong key or a changed byte fails the tag check and throws.
		static byte[] aes_key(string key) {
			return SHA256.HashData(Encoding.UTF8.GetBytes(key.Substring(0, 32)));
		}

		public static byte[] AESEncrypt(byte[] data, string key) {
			byte[] result = new byte[12 + 16 + data.Length];
			RandomNumberGenerator.Fill(result.AsSpan(0, 12));
			using (AesGcm aes = new AesGcm(aes_key(key), 16)) {
				aes.Encrypt(result.AsSpan(0, 12), data, result.AsSpan(28), result.AsSpan(12, 16));
			}
			return result;
		}

		public static byte[] AESDecrypt(byte[] data, string key) {
			byte[] result = new byte[data.Length - 28];
			using (AesGcm aes = new AesGcm(aes_key(key), 16)) {
				aes.Decrypt(data.AsSpan(0, 12), data.AsSpan(28), data.AsSpan(12, 16), result);
			}
			return result;
		}

		/// <summary>
		/// XXH32 with the given seed over the first length bytes of the file (all of it when length
		/// is negative); 0 when the file does not exist.
		/// </summary>
		public static uint xxxHash(string path, int length, uint seed) {
			if (!File.Exists(path)) {
				return 0;
			}
			byte[] data = File.ReadAllBytes(path);
			return XxHash32.HashToUInt32(data.AsSpan(0, length < 0 ? data.Length : Math.Min(length, data.Length)), unchecked((int)seed));
		}
	}
}
