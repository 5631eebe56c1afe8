using System;
using System.Security.Cryptography;
using System.Text;

namespace Decryption
{
    /// <summary>
    /// Hex and AES decoding of license files and messages.
    /// </summary>
    internal static partial class Cryptography
    {
        /// <summary>
        /// Fixed salt from which the AES key and IV are derived with the password.
        /// </summary>
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("Decryption");

        /// <summary>
        /// Each pair of hex digits gives one byte.
        /// </summary>
        public static byte[] GetBytesFromHexString(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// Returns the UTF-8 text, or an empty string when the password is wrong or the bytes are
        /// not whole, so callers can test the result with StartsWith.
        /// </summary>
        public static string DecryptFromByteArray(byte[] data, string password)
        {
            try
            {
                using (var keys = new Rfc2898DeriveBytes(password, Salt))
                using (Aes aes = Aes.Create())
                using (ICryptoTransform decryptor = aes.CreateDecryptor(keys.GetBytes(32), keys.GetBytes(16)))
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
            // Mono reports bytes that are not whole blocks with an ArgumentException.
            catch (Exception e) when (e is CryptographicException || e is ArgumentException)
            {
                return string.Empty;
            }
        }
    }
}
