using System;
using System.Security.Cryptography;

namespace MelriZa.Utils {
    /// <summary>
    /// Helpful conversion methods set.
    /// </summary>
    public static class ConversionUtils {
        /// <summary>
        /// Generates a random Base64 token with the passed quantity of bytes.
        /// </summary>
        /// <param name="randomBytes">Number of bytes to compose the token after encoding.</param>
        /// <returns>Returns a Base64 token with the random bytes.</returns>
        public static string GenerateRandomBase64Token(int randomBytes) {
            using (RandomNumberGenerator random = RandomNumberGenerator.Create()) {
                byte[] buffer = new byte[randomBytes];
                random.GetBytes(buffer);
                return Convert.ToBase64String(buffer);
            }
        }

        /// <summary>
        /// Generates an array of random bytes with the passed quantity to be composed.
        /// </summary>
        /// <param name="randomBytes">Number of bytes to compose the array.</param>
        /// <returns>Returns an array of random bytes with the passed length number.</returns>
        public static byte[] GenerateRandomBytes(int randomBytes) {
            using (RandomNumberGenerator random = RandomNumberGenerator.Create()) {
                byte[] buffer = new byte[randomBytes];
                random.GetBytes(buffer);
                return buffer;
            }
        }
    }
}
