/*
 * Carries one licence record: its type, quantity, purchase date, registered name and edition, with
 * an unset date left at DateTime.MinValue.
 */
using System;

namespace Decryption.Version3
{
    public class PLInfo
    {
        /// <summary>
        /// New records default to the single-user standard type and a quantity of zero.
        /// </summary>
        public PIDType LType = PIDType.Users_1_Standard;

        public int Quantity;

        public DateTime PurchaseDate = DateTime.MinValue;

        public string RegName = string.Empty;

        private Editions edition;

        public Editions Edition
        {
            get
            {
                return edition;
            }
            set
            {
                edition = value;
            }
        }
    }
}
