/*
 * Event data for OnFileRead, carrying the raw license key text.
 */
using System;

namespace Decryption.Version4
{
    public class StringEventArgs : EventArgs
    {
        private string _key;

        public string Key { get => _key; set => _key = value; }
    }
}
