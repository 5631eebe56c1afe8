/*
 * Hashes licence keys with SHA-256 and checks an input string against a stored hash. Both public
 * methods create and dispose their own SHA256 instance, then share GetHash, so a key hashed by
 * GetLicenseKeyHash can later be checked with VerifyHash.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Decryption.Version4
{
    public class HashProvider
    {
        public static string GetLicenseKeyHash(string licenseKey)
        {
            using (SHA256 hashAlgorithm = SHA256.Create())
            {
                return GetHash(hashAlgorithm, licenseKey);
            }
        }

        private static string GetHash(HashAlgorithm hashAlgorithm, string input)
        {
            // The input is encoded as UTF-8 first, so a null input throws before any hashing;
            // SHA-256 always yields 32 bytes.
            byte[] array = hashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < array.Length; i++)
            {
                // Each byte is formatted with the same format string, and the pieces are joined
                // with no separator.
                stringBuilder.Append(array[i].ToString(dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486020)));
            }
            return stringBuilder.ToString();
        }

        public static bool VerifyHash(string input, string hash)
        {
            string computedHash = string.Empty;
            using (SHA256 hashAlgorithm = SHA256.Create())
            {
                computedHash = GetHash(hashAlgorithm, input);
            }
            // The ordinal, case-insensitive comparison lets a stored hash that differs only in
            // letter case still match.
            return StringComparer.OrdinalIgnoreCase.Compare(computedHash, hash) == 0;
        }
    }
}
