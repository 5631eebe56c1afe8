/*
 * License key fields decoded from the key file; unparsed defaults fail validation.
 */
using System;

namespace Decryption.Version4
{
    public class PLInfo
    {
        public PIDType LType;
        public int Quantity;
        public DateTime PurchaseDate = DateTime.MinValue;
        public string RegName = string.Empty;
    }
}
