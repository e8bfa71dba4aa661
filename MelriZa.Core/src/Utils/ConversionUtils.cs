using System;
using System.Security.Cryptography;
using System.Text;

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
            // Result length is randomBytes + 1 to randomBytes + 3 characters, because each byte
            // adds 1 to 3 decimal digits and the loop stops once the length passes randomBytes.
            // For example, with 4, the digits "12" and "205" give "12205", which is 5 bytes and 8
            // Base64 characters. Zero or a negative value still yields at least one digit.
            using (RandomNumberGenerator random = RandomNumberGenerator.Create()) {
                string hashRandomBytes = string.Empty;
                byte[] buffer = new byte[1];
                while (hashRandomBytes.Length <= randomBytes) {
                    random.GetBytes(buffer);
                    if (buffer[0] < 255) hashRandomBytes += buffer[0].ToString();
                }
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(hashRandomBytes));
            }
        }

        /// <summary>
        /// Generates an array of random bytes with the passed quantity to be composed.
        /// </summary>
        /// <param name="randomBytes">Number of bytes to compose the array.</param>
        /// <returns>Returns an array of random bytes with the passed length number.</returns>
        public static byte[] GenerateRandomBytes(int randomBytes) {
            // Same digit-string rule as the token method, so the array holds randomBytes + 1 to
            // randomBytes + 3 ASCII digit bytes, not randomBytes bytes.
            using (RandomNumberGenerator random = RandomNumberGenerator.Create()) {
                string hashRandomBytes = string.Empty;
                byte[] buffer = new byte[1];
                while (hashRandomBytes.Length <= randomBytes) {
                    random.GetBytes(buffer);
                    if (buffer[0] < 255) hashRandomBytes += buffer[0].ToString();
                }
                return Encoding.UTF8.GetBytes(hashRandomBytes);
            }
        }
    }
}
