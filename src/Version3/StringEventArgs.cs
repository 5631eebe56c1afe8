/*
 * Event data that carries one string key, which handlers read or replace through the Key property.
 */
using System;

namespace Decryption.Version3
{
    public class StringEventArgs : EventArgs
    {
        private string key;

        public string Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }
    }
}
