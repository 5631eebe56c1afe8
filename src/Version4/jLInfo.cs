using System;

namespace Decryption.Version4
{
    /// <summary>
    /// License info read from License.json. Valid stays true unless reading or verifying fails.
    /// </summary>
    public class jLInfo
    {
        public bool Valid = true;
        public string LicenseKeyHash;
        public string SignedContent;
        public DateTime ExpirationDate;
    }
}
