/*
 * xUnit tests that run each license manager version against its own temporary folder. They check
 * that each manager stays unlicensed for files that hold no real key, and that message decoding
 * and key hashing match only their own input. xUnit builds a new instance for each test, so the
 * constructor gives every test an empty folder, Dispose removes it, and the reads counter starts
 * at zero.
 */
using System;
using System.IO;
using Decryption.Version4;
using Xunit;

namespace Decryption.Tests
{
    /// <summary>
    /// Plain subclasses give the tests an instance of each manager type.
    /// </summary>
    public class Manager2 : Version2.LManager2 { }
    public class Manager3 : Version3.LManager3 { }
    public class Manager4 : LManager4 { }

    public class ManagerTests : IDisposable
    {
        // "Licensed to Ada Lovelace", encrypted once with the password "box-password".
        const string Message = "3A902233252A3F071AF40A1402C0F5BF7718143BC6A34B525CFB84098A809162";
        // Hex that is no license key: 24 bytes, not a whole number of AES blocks.
        const string NoKey = "0123456789ABCDEF0123456789ABCDEF0123456789ABCDEF";

        /// <summary>
        /// The N format writes the GUID as 32 hex digits without dashes, so every instance gets a
        /// folder name of its own.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        int reads;

        public ManagerTests() => Directory.CreateDirectory(folder);

        /// <summary>
        /// The recursive delete also removes the files the test wrote.
        /// </summary>
        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>
        /// Returns the text it wrote, so a test can compare it with the key that an event reports.
        /// </summary>
        string Write(string name, string text)
        {
            File.WriteAllText(Path.Combine(folder, name), text);
            return text;
        }

        [Fact]
        public void LManager4_reads_a_key_file_with_info_and_stays_invalid_without_a_key()
        {
            string key = Write(LManager4.cLicenseKeyFileName, NoKey);
            // An info file with an empty hash and empty content sits beside the key file. The
            // event still reports the key file's text, but Valid ends false and MaxDate lies in
            // the past.
            Write(LManager4.cLicenseInfoFileName, "{\"LicenseKeyHash\":\"\",\"SignedContent\":\"\"}");
            string read = null;
            var manager = new Manager4 { OnFileRead = (s, e) => read = e.Key };

            manager.ReadLicenseFiles(folder);

            Assert.False(manager.Valid);
            Assert.True(manager.MaxDate < DateTime.Now);
            Assert.Equal(key, read);
        }

        [Fact]
        public void LManager4_raises_nothing_for_a_blank_key_file_or_a_key_file_alone()
        {
            var manager = new Manager4 { OnFileRead = (s, e) => reads++ };
            Write(LManager4.cLicenseKeyFileName, "  ");
            manager.ReadLicenseFiles(folder);

            // This call overwrites the blank file with key text but writes no info file, and
            // neither call may raise OnFileRead.
            Write(LManager4.cLicenseKeyFileName, NoKey);
            manager.ReadLicenseFiles(folder);

            Assert.Equal(0, reads);
            Assert.False(manager.Valid);
        }

        [Fact]
        public void LManager2_stays_unlicensed_for_a_folder_with_files_and_a_missing_folder()
        {
            Write("License.dat", NoKey);
            var manager = new Manager2 { OnFileRead = (s, e) => reads++ };

            manager.ParseFileContent(folder);
            // A folder that does not exist must neither throw nor raise an event.
            manager.ParseFileContent(Path.Combine(folder, "missing"));

            Assert.False(manager.Valid);
            Assert.Equal(0, reads);
        }

        [Fact]
        public void LManager3_stays_unlicensed_for_a_folder_with_files_and_a_missing_folder()
        {
            Write("License.dat", NoKey);
            var manager = new Manager3 { OnFileRead = (s, e) => reads++ };

            manager.ParseFileContent(folder);
            manager.ParseFileContent(Path.Combine(folder, "missing"));

            Assert.False(manager.Valid);
            Assert.Equal(Version3.Editions.None, manager.Edition);
            Assert.Equal(0, reads);
        }

        [Fact]
        public void DecodeMessage_gives_the_text_back_only_for_its_password()
        {
            // Both versions return the same text for the same ciphertext and password. A wrong
            // password gives an empty string, not an exception.
            Assert.Equal("Licensed to Ada Lovelace", Version2.LManager2.DecodeMessage(Message, "box-password"));
            Assert.Equal("Licensed to Ada Lovelace", Version3.LManager3.DecodeMessage(Message, "box-password"));
            Assert.Equal(string.Empty, Version2.LManager2.DecodeMessage(Message, "wrong-password"));
            Assert.Equal(string.Empty, Version3.LManager3.DecodeMessage(Message, "wrong-password"));
        }

        [Fact]
        public void HashProvider_verifies_the_hash_of_the_same_text_only()
        {
            // The check ignores letter case, but one added digit in the text makes it fail.
            string hash = HashProvider.GetLicenseKeyHash(NoKey);

            Assert.True(HashProvider.VerifyHash(NoKey, hash));
            Assert.True(HashProvider.VerifyHash(NoKey, hash.ToUpperInvariant()));
            Assert.False(HashProvider.VerifyHash(NoKey + "0", hash));
        }
    }
}
