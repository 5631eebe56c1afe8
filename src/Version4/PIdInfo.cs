/*
 * Holds the product keys that ReadLicenseKey tries for each license type, one public string array
 * per type, and FillData gathers them into the PIDs dictionary keyed by PIDType. PIDs is null
 * until FillData runs, and LManager4 calls FillData before each key decoding. Because the arrays
 * are public fields, a caller can replace them before FillData runs; the dictionary then refers to
 * whatever arrays the fields held at that moment.
 */
using System.Collections.Generic;

namespace Decryption.Version4
{
    public class PIdInfo
    {
        /// <summary>
        /// Each FillData call replaces this with a new dictionary, so fields reassigned later are
        /// not seen until FillData runs again.
        /// </summary>
        internal Dictionary<PIDType, string[]> PIDs;

        /// <summary>
        /// Each array may hold several keys, and ReadLicenseKey tries all of them.
        /// </summary>
        public string[] PID_Demo_30_Days = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        /// <summary>
        /// The lifetime fields put an underscore before the user count (PID_Users_1_Lifetime) while
        /// the enum names do not, so check each pairing in FillData by eye.
        /// </summary>
        public string[] PID_Users_1_Lifetime = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Users_5_Lifetime = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Users_10_Lifetime = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Users_25_Lifetime = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Users_100_Lifetime = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Site_Lifetime = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Enterprise_Lifetime = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_UsersC_Lifetime = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        /// <summary>
        /// The term fields follow the enum spelling: a user count and then Years1 or Years3.
        /// </summary>
        public string[] PID_Users1_Years1 = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Users5_Years1 = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Users10_Years1 = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Users25_Years1 = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Users100_Years1 = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Site_Years1 = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Enterprise_Years1 = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_UsersC_Years1 = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Users1_Years3 = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Users5_Years3 = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Users10_Years3 = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Users25_Years3 = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Users100_Years3 = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Site_Years3 = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_Enterprise_Years3 = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };
        public string[] PID_UsersC_Years3 = new string[] { Cryptography.CombineSecurityObfuscation.kvwb6wNY() };

        /// <summary>
        /// Every PIDType value needs an entry here, or ReadLicenseKey throws KeyNotFoundException.
        /// Search order follows Enum.GetValues, not this list.
        /// </summary>
        internal void FillData()
        {
            // The collection initializer adds entries one by one, so listing the same PIDType
            // twice throws ArgumentException.
            PIDs = new Dictionary<PIDType, string[]> {
            {PIDType.Demo_30_Days, PID_Demo_30_Days},
            {PIDType.Users1_Lifetime, PID_Users_1_Lifetime},
            {PIDType.Users5_Lifetime, PID_Users_5_Lifetime},
            {PIDType.Users10_Lifetime, PID_Users_10_Lifetime},
            {PIDType.Users25_Lifetime, PID_Users_25_Lifetime},
            {PIDType.Users100_Lifetime, PID_Users_100_Lifetime},
            {PIDType.Site_Lifetime, PID_Site_Lifetime},
            {PIDType.Enterprise_Lifetime, PID_Enterprise_Lifetime},
            {PIDType.UsersC_Lifetime, PID_UsersC_Lifetime},
            {PIDType.Users1_Years1, PID_Users1_Years1},
            {PIDType.Users5_Years1, PID_Users5_Years1},
            {PIDType.Users10_Years1, PID_Users10_Years1},
            {PIDType.Users25_Years1, PID_Users25_Years1},
            {PIDType.Users100_Years1, PID_Users100_Years1},
            {PIDType.Site_Years1, PID_Site_Years1},
            {PIDType.Enterprise_Years1, PID_Enterprise_Years1},
            {PIDType.UsersC_Years1, PID_UsersC_Years1},
            {PIDType.Users1_Years3, PID_Users1_Years3},
            {PIDType.Users5_Years3, PID_Users5_Years3},
            {PIDType.Users10_Years3, PID_Users10_Years3},
            {PIDType.Users25_Years3, PID_Users25_Years3},
            {PIDType.Users100_Years3, PID_Users100_Years3},
            {PIDType.Site_Years3, PID_Site_Years3},
            {PIDType.Enterprise_Years3, PID_Enterprise_Years3},
            {PIDType.UsersC_Years3, PID_UsersC_Years3},
            };
        }
    }
}
