/*
 * Encrypts a UTF-8 string into Base64 text and back using TripleDES in ECB mode with PKCS7
 * padding, keyed by the MD5 hash of a second string. GetOriginalValue restores the text from
 * GetNewValue only when it is given the same key string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace MelriZa.Utils {
    /// <summary>
    /// Helpful methods for handling cryptography operations.
    /// </summary>
	public static class CryptUtils {
		public static string GetNewValue(string message, string charsToSequence) {
			byte[] resultArray;
			UTF8Encoding utf8 = new UTF8Encoding();

			MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider();
			// The 16-byte MD5 digest is used as a two-key TripleDES key, so a key string of any
			// length gives a key of valid size.
			var key = md5CryptoServiceProvider.ComputeHash((utf8.GetBytes(charsToSequence)));

			var c = new TripleDESCryptoServiceProvider {
				Key = key,
				Mode = CipherMode.ECB,
				Padding = PaddingMode.PKCS7
			};

			byte[] messageBytes = utf8.GetBytes(message);
			try {
				resultArray = c.CreateEncryptor().TransformFinalBlock(messageBytes, 0, messageBytes.Length);
			} finally {
				// Clear runs on both providers whether or not the transform throws.
				c.Clear();
				md5CryptoServiceProvider.Clear();
			}
			return Convert.ToBase64String(resultArray);
		}

		public static string GetOriginalValue(string message, string charsToSequence) {
			byte[] resultArray;
			UTF8Encoding utf8 = new UTF8Encoding();

			MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider();
			var key = md5CryptoServiceProvider.ComputeHash((utf8.GetBytes(charsToSequence)));

			var c = new TripleDESCryptoServiceProvider {
				Key = key,
				Mode = CipherMode.ECB,
				Padding = PaddingMode.PKCS7
			};

			// The input must be the Base64 text returned by GetNewValue.
			byte[] messageBytes = Convert.FromBase64String(message);
			try {
				resultArray = c.CreateDecryptor().TransformFinalBlock(messageBytes, 0, messageBytes.Length);
			} finally {
				c.Clear();
				md5CryptoServiceProvider.Clear();
			}
			return utf8.GetString(resultArray);
		}
	}
}
