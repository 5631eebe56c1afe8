/*
 * Validates a license kept as two files in a folder: a hex-encoded key file, which is decrypted
 * against per-type product keys, and a JSON info file, whose ECDSA signature is checked and which
 * is downloaded again when it is missing or stale. ReadLicenseFiles drives the flow through the
 * private readers, the downloader, the key decoder and the JSON verifier, and fills FullLInfo,
 * MaxDate and Valid. Demo licenses run 30 days from purchase; other licenses run 21 days past the
 * signed expiration date. GetDaysUsed separately records a first-use date in the registry and
 * counts days from it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace Decryption.Version4
{
    public abstract class LManager4
    {
        public const string cLicenseKeyFileName = "License.dat";
        public const string cLicenseInfoFileName = "License.json";

        private bool _valid;
        public bool Valid { get => _valid; set => _valid = value; }

        /// <summary>
        /// Starts five years in the past, so an unread manager reports an expiry that has already
        /// gone by.
        /// </summary>
        private DateTime _maxDate = DateTime.Now.AddYears(-5);
        public DateTime MaxDate { get => _maxDate; set => _maxDate = value; }

        private PLInfo _fullLInfo = new PLInfo();
        public PLInfo FullLInfo { get => _fullLInfo; set => _fullLInfo = value; }

        protected PIdInfo FullIdInfo = new PIdInfo();

        /// <summary>
        /// Three months before construction, so the release-date check in ReadLicenseFiles passes
        /// unless a subclass moves it later than tomorrow.
        /// </summary>
        protected DateTime ReleaseDate = DateTime.Now.AddMonths(-3);

        private EventHandler<StringEventArgs> _onFileRead;

        /// <summary>
        /// Raised only when ReadLicenseFiles reaches its end; the early returns skip it.
        /// </summary>
        public EventHandler<StringEventArgs> OnFileRead { get => _onFileRead; set => _onFileRead = value; }

        public void ReadLicenseFiles(string folderPath)
        {
            // Checks
            if (string.IsNullOrEmpty(folderPath) || !Directory.Exists(folderPath)) { return; }

            // Read Full License Key
            string fullKeyFile = ReadLicenseKeyFile(folderPath);
            if (string.IsNullOrWhiteSpace(fullKeyFile)) { return; }

            // Read Info
            string infoContents = ReadLicenseInfoFile(folderPath, fullKeyFile);
            if (string.IsNullOrWhiteSpace(infoContents)) { return; }

            // Default values
            Valid = false;
            // The reset happens only after both files were read, so an early return above keeps
            // Valid, MaxDate and FullLInfo from any earlier call.
            FullLInfo = new PLInfo();
            // Must run before ReadLicenseKey, which indexes PIDs for every PIDType.
            FullIdInfo.FillData();

            // Read Dates from KeyFile
            ReadLicenseKey(FullIdInfo, FullLInfo, fullKeyFile);

            // Now read the dates in Json for this license
            if (FullLInfo.Quantity > 0 && FullLInfo.PurchaseDate.Year > 2020 && FullLInfo.PurchaseDate.Year < 2050)
            {
                if (FullLInfo.LType == PIDType.Demo_30_Days)
                {
                    // Demo
                    MaxDate = FullLInfo.PurchaseDate.AddDays(30);
                    // Example: purchased 1 March, so MaxDate is 31 March, and the demo is valid
                    // until that moment passes.
                    Valid = (MaxDate >= DateTime.Now);
                }
                else if (ReleaseDate <= DateTime.Today.AddDays(1))
                {
                    // License Seats
                    // Parsing Json from local file, to check if hash agrees with the Key
                    jLInfo jsonInfo = ReadJsonInfo(infoContents);

                    // A bad signature or a hash that does not match the key file triggers a fresh
                    // download; if that download fails, jsonInfo keeps its earlier state.
                    if (!jsonInfo.Valid || !HashProvider.VerifyHash(fullKeyFile, jsonInfo.LicenseKeyHash))
                    {
                        // if has changed File is updated from the server
                        infoContents = ReadLicenseInfoFileFromServer(folderPath, fullKeyFile);
                        if (!string.IsNullOrWhiteSpace(infoContents))
                        {
                            jsonInfo = ReadJsonInfo(infoContents);
                        }
                    }

                    if (!jsonInfo.Valid) { return; }

                    // The hash is checked again because the downloaded copy may still belong to
                    // another key; in that case Valid stays false but the event still fires.
                    if (!string.IsNullOrEmpty(jsonInfo.SignedContent) && jsonInfo.Valid && HashProvider.VerifyHash(fullKeyFile, jsonInfo.LicenseKeyHash))
                    {
                        // Grace period of 21 days: an expiration on 1 June gives MaxDate 22 June.
                        MaxDate = jsonInfo.ExpirationDate.AddDays(21);
                        Valid = (MaxDate >= DateTime.Now);
                    }
                }
            }
            OnFileRead?.Invoke(this, new StringEventArgs() { Key = fullKeyFile });
        }

        private string ReadLicenseKeyFile(string folderPath)
        {
            return ReadFileContents(Path.Combine(folderPath, cLicenseKeyFileName));
        }

        /// <summary>
        /// Uses the local copy first and falls back to the server; empty or whitespace-only content
        /// becomes null.
        /// </summary>
        private string ReadLicenseInfoFile(string folderPath, string keyFile)
        {
            string result = ReadFileContents(Path.Combine(folderPath, cLicenseInfoFileName));
            if (string.IsNullOrWhiteSpace(result))
            {
                result = ReadLicenseInfoFileFromServer(folderPath, keyFile);
            }

            if (!string.IsNullOrWhiteSpace(result))
            {
                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Waits synchronously for the download, which overwrites License.json on success, and then
        /// rereads that file from disk.
        /// </summary>
        private string ReadLicenseInfoFileFromServer(string folderPath, string keyFile)
        {
            // Try to get license info from server
            if (!DownloadJsonLInfo(folderPath, keyFile).Result)
            {
                // Possible error on the server, or no internet or the user has no trial
                return null;
            }

            string result = ReadFileContents(Path.Combine(folderPath, cLicenseInfoFileName));
            if (string.IsNullOrWhiteSpace(result))
            {
                return null;
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// A missing file and a read error both yield an empty string, which callers treat as
        /// absent.
        /// </summary>
        private string ReadFileContents(string fileName)
        {
            string buffer = string.Empty;

            if (File.Exists(fileName))
            {
                try
                {
                    buffer = File.ReadAllText(fileName, Encoding.UTF8);
                }
                catch
                {
                }
            }
            return buffer;
        }

        private async Task<bool> DownloadJsonLInfo(string folderPath, string keyFile)
        {
            // The hash of the key file is placed between two fixed URL parts from the Cryptography
            // helpers, and the whole URL is then lowercased.
            string licenseKeyUrl = string.Format(Cryptography.CombineSecurityObfuscation.Qu8PCJvS() + "{0}" + Cryptography.CombineSecurityObfuscation.KqMKjc3C(), HashProvider.GetLicenseKeyHash(keyFile));
            licenseKeyUrl = licenseKeyUrl.ToLower();

            try
            {
                var handler = new HttpClientHandler
                {
                    DefaultProxyCredentials = System.Net.CredentialCache.DefaultCredentials
                };
                HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(5) };
                HttpResponseMessage response = await client.GetAsync(licenseKeyUrl).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                byte[] downloadedBytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);

                // Written only after a success status, so a failed request leaves the existing
                // License.json in place; errors and the 5-second timeout both return false.
                File.WriteAllBytes(Path.Combine(folderPath, cLicenseInfoFileName), downloadedBytes);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void ReadLicenseKey(PIdInfo idInfo, PLInfo licenseInfo, string keyFile)
        {
            foreach (PIDType idType in Enum.GetValues(typeof(PIDType)))
            {
                foreach (string secretKey in idInfo.PIDs[idType])
                {
                    string output = Cryptography.DecryptFromByteArray(Cryptography.GetBytesFromHexString(keyFile), secretKey);

                    if (output.StartsWith(secretKey))
                    {
                        licenseInfo.LType = idType;

                        output = output.Remove(0, secretKey.Length);
                        output = Cryptography.DecryptFromByteArray(Cryptography.GetBytesFromHexString(output), secretKey);
                        var lineparts = output.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

                        // A wrong line count still leaves LType set, but Quantity stays 0, so the
                        // quantity check in ReadLicenseFiles rejects the key.
                        if (lineparts.Length != 4) { return; }
                        try
                        {
                            licenseInfo.RegName = lineparts[1];
                            licenseInfo.PurchaseDate = Convert.ToDateTime(lineparts[2], new CultureInfo(1033));
                            licenseInfo.Quantity = int.Parse(lineparts[3]);
                            return;
                        }
                        catch
                        {
                            // A name or date that cannot be parsed leaves only the fields assigned
                            // so far.
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the exact text that was signed: each line is trimmed, the lines are joined
        /// without separators, "\": \"" becomes "\":\"", and the signature's own value is removed.
        /// For example, the line  "Key": "x"  becomes "Key":"x". If deserialization throws, the
        /// default with Valid false is returned.
        /// </summary>
        private jLInfo ReadJsonInfo(string jsonContents)
        {
            jLInfo result = new jLInfo() { Valid = false };
            try
            {
                // Deserialize root object
                result = JsonConvert.DeserializeObject<jLInfo>(jsonContents);

                List<string> lines = jsonContents.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Select(a => a.Trim()).ToList();
                jsonContents = string.Join(string.Empty, lines).Replace("\": \"", "\":\"").Replace(result.SignedContent, string.Empty);
            }
            catch
            {
                return result;
            }

            string signedContent = result.SignedContent;
            result.SignedContent = string.Empty;

            // The signature is taken out of the result before verification and restored only if
            // verification succeeds.
            byte[] signature = Convert.FromBase64String(signedContent);

            // The public key is a NIST P-521 point whose coordinates are Base64 values from the
            // Cryptography helpers; the data is hashed with SHA-256.
            var publicPoint = new System.Security.Cryptography.ECPoint
            {
                X = Convert.FromBase64String(Cryptography.CombineSecurityObfuscation.y650EafB()),
                Y = Convert.FromBase64String(Cryptography.CombineSecurityObfuscation.HZ8jMgJC())
            };

            var ecParameters = new System.Security.Cryptography.ECParameters
            {
                Curve = System.Security.Cryptography.ECCurve.NamedCurves.nistP521,
                Q = publicPoint
            };

            using (System.Security.Cryptography.ECDsa ecdsa = System.Security.Cryptography.ECDsa.Create(ecParameters))
            {
                if (!ecdsa.VerifyData(Encoding.UTF8.GetBytes(jsonContents), signature, System.Security.Cryptography.HashAlgorithmName.SHA256))
                {
                    // A failed check discards every deserialized field, not just the signature.
                    return new jLInfo() { Valid = false };
                }
            }

            // Restored so that the non-empty SignedContent test in ReadLicenseFiles can pass.
            result.SignedContent = signedContent;
            return result;
        }

        /// <summary>
        /// Reads a Base64-encoded first-use timestamp stored under a registry key made from a
        /// helper prefix and appName; useHKCU chooses between two prefixes. The first call writes
        /// the current time. The result is the whole number of days since the earlier of the stored
        /// date and alternativeDate. For example, a date stored 10 days ago with alternativeDate 4
        /// days ago gives 10.
        /// </summary>
        public int GetDaysUsed(string appName, DateTime alternativeDate, bool useHKCU = true)
        {
            string keyName = string.Empty;
            if (useHKCU)
            {
                keyName = Cryptography.CombineSecurityObfuscation.ZmTuY9Ph() + appName;
            }
            else
            {
                keyName = Cryptography.CombineSecurityObfuscation.gvbFMIrw() + appName;
            }
            string valueName = Cryptography.CombineSecurityObfuscation.HIYxV6vK();
            string regValue = (string)Registry.GetValue(keyName, valueName, null);
            string fmt = Cryptography.CombineSecurityObfuscation.swi8TV2G();

            if (string.IsNullOrEmpty(regValue))
            {
                regValue = DateTime.Now.ToString(fmt);
                regValue = Convert.ToBase64String(Encoding.UTF8.GetBytes(regValue));
                Registry.SetValue(keyName, valueName, regValue, RegistryValueKind.String);
            }

            // Decode
            regValue = Encoding.UTF8.GetString(Convert.FromBase64String(regValue));
            if (DateTime.TryParseExact(regValue, fmt, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime storedDate) && storedDate < DateTime.Now)
            {
                // Returns days used
                DateTime startDate = (storedDate < alternativeDate ? storedDate : alternativeDate);
                return (DateTime.Now - startDate).Days;
            }
            else
            {
                // A stored value that cannot be parsed, or that lies in the future, counts as 1000
                // days.
                return 1000;
            }
        }
    }
}
