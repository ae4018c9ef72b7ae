using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityUtilities.Security
{
	public class Cryptography
	{
		/**
		 * Constractor
		 */
		public Cryptography ()
		{
		}

		/**
		 * AesEncrypt
		 * @param key Key
		 * @param input input data
		 * @return Encrypted data
		 */
		public static byte[] AesEncrypt(string key, byte[] input)
		{
			using (var aes = new AesManaged ()) {
				byte[] keys = Encoding.UTF8.GetBytes (key);
				// The UTF-8 key bytes are used as both key and IV, so the key must encode to
				// exactly 16 bytes; other lengths throw.
				var encryptor = aes.CreateEncryptor (keys, keys);
				// With the default PKCS7 padding, output rounds up to the next 16-byte block: 20
				// bytes give 32, and 16 give 32.
				byte[] result = encryptor.TransformFinalBlock (input, 0, input.Length);
				return result;
			}
		}

		/**
		 * AesDecrypt
		 * @param key Key
		 * @param input input data
		 * @return Decrypted data
		 */
		public static byte[] AesDecrypt(string key, byte[] input)
		{
			using (var aes = new AesManaged ()) {
				byte[] keys = Encoding.UTF8.GetBytes (key);
				try {
					// This needs the same 16-byte key string that AesEncrypt used.
					var decryptor = aes.CreateDecryptor (keys, keys);
					byte[] result = decryptor.TransformFinalBlock (input, 0, input.Length);
					return result;
				} catch (Exception e) {
					throw e;
				}
			}
		}
	}
}
