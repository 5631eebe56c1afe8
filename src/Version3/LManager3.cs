/*
 * Decides whether a licence is active by reading an encrypted licence file, and sometimes an
 * upgrade file, from a folder. The public ParseFileContent resets state and then calls the private
 * overload, which tries each product type's codes as decryption keys until one matches. It then
 * applies per-type rules on quantity, purchase date and edition to set Valid, Upgradable, MaxDate
 * and Edition, and raises OnFileRead. Both files write the shared Edition property, so parsing the
 * upgrade file can overwrite the value set by the main file. GetDaysUsed separately keeps a
 * first-use timestamp in the registry so trial days can be counted.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Decryption.Version3
{
    /// <summary>
    /// Declares no abstract members; a subclass can change the protected ReleaseDate, which the
    /// upgrade and timed-licence rules compare against.
    /// </summary>
    public abstract class LManager3
    {
        /// <summary>
        /// Valid is true when the License is active or Trial still active
        /// </summary>
        public bool Valid { get; set; }
        /// <summary>
        /// Valid when the valid License is upgradable to higher edition
        /// </summary>
        public bool Upgradable { get; set; }

        /// <summary>
        /// Set only by the one-year and three-year branches; other licence types leave the value
        /// from an earlier parse or the default.
        /// </summary>
        public DateTime MaxDate { get; set; }

        /// <summary>
        /// License Edition;
        /// </summary>
        public Editions Edition { get; set; }

        public PLInfo FullLInfo { get; set; }

        /// <summary>
        /// string is the content of the file that was read
        /// </summary>
        public EventHandler<StringEventArgs> OnFileRead { get; set; }

        /// <summary>
        /// Code table for the main licence file; it is re-initialised on every parse and is also
        /// the only table the legacy parser reads.
        /// </summary>
        protected PIdInfo FullIdInfo;

        protected PLInfo UpgradeLInfo { get; set; }

        protected PIdInfo UpgradeIdInfo;

        /// <summary>
        /// Defaults to three months before construction, so "PurchaseDate.AddMonths(3) &gt;=
        /// ReleaseDate" accepts purchases made within about six months. For example, a purchase 5
        /// months ago passes and one 7 months ago fails.
        /// </summary>
        protected DateTime ReleaseDate;

        public LManager3()
        {
            Valid = false;
            Upgradable = false;
            Edition = Editions.None;

            FullIdInfo = new PIdInfo();
            UpgradeIdInfo = new PIdInfo();

            FullLInfo = new PLInfo();
            UpgradeLInfo = new PLInfo();

            ReleaseDate = DateTime.Now.AddMonths(-3);
        }

        public static string GetFileName()
        {
            // The file name is stored encrypted and goes through the same hex-decode and decrypt
            // steps that DecodeMessage uses.
            return DecryptFileName(dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486370));
        }

        public static string GetUpgradeFileName()
        {
            return DecryptFileName(dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486341));
        }

        public static string DecodeMessage(string message, string password)
        {
            return Cryptography.DecryptFromByteArray(
                Cryptography.GetBytesFromHexString(message), password);
        }

        private static string DecryptFileName(string encrypted)
        {
            return Cryptography.DecryptFromByteArray(Cryptography.GetBytesFromHexString(encrypted),
                dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486300));
        }

        /// <summary>
        /// Returns an empty string when the file is missing or cannot be read, and callers treat
        /// that the same as an empty file.
        /// </summary>
        private string ReadFileContent(string path)
        {
            string source = string.Empty;
            if (File.Exists(path))
            {
                try
                {
                    source = File.ReadAllText(path);
                }
                catch
                {
                }
            }
            return source;
        }

        public void ParseFileContent(string folderName)
        {
            // A missing folder or an empty file returns before the reset below, so Valid, Edition
            // and the other results keep their previous values.
            if (string.IsNullOrEmpty(folderName) || !Directory.Exists(folderName)) return;
            string path = Path.Combine(folderName, GetFileName());
            string content = ReadFileContent(path);
            if (string.IsNullOrWhiteSpace(content)) return;

            // Clears the results of any earlier parse before the new content is checked.
            Valid = false;
            Upgradable = false;
            FullLInfo = new PLInfo();
            UpgradeLInfo = new PLInfo();
            FullIdInfo.InitializePidMap();
            UpgradeIdInfo.InitializePidMap();

            ParseFileContent(FullIdInfo, FullLInfo, content);

            // Entry check: the quantity must be positive and not the excluded value, and the
            // purchase year must be from 2011 to 2049. If this fails, Valid stays false but
            // OnFileRead still fires.
            if (FullLInfo.Quantity > 0 && FullLInfo.Quantity != 666 &&
                FullLInfo.PurchaseDate.Year > 2010 && FullLInfo.PurchaseDate.Year < 2050)
            {
                // Demo licences are never upgradable; the timed branches below set this back to
                // false, so only the remaining types keep it true.
                Upgradable = FullLInfo.LType != PIDType.Demo_30_Days;

                if (FullLInfo.LType == PIDType.Demo_30_Days)
                {
                    // A demo licence acts as a 30-day trial counted from its purchase date.
                    Valid = DateTime.Now <= FullLInfo.PurchaseDate.AddDays(30.0);
                }
                else if (FullLInfo.LType == PIDType.Users1_Years1 || FullLInfo.LType == PIDType.Users5_Years1 ||
                         FullLInfo.LType == PIDType.Users10_Years1 || FullLInfo.LType == PIDType.Users25_Years1 ||
                         FullLInfo.LType == PIDType.Users100_Years1 || FullLInfo.LType == PIDType.Site_Years1 ||
                         FullLInfo.LType == PIDType.Enterprise_Years1 || FullLInfo.LType == PIDType.UsersC_Years1)
                {
                    Upgradable = false;
                    if (ReleaseDate <= DateTime.Today.AddDays(1.0))
                    {
                        // Today minus the purchase date in days. A licence bought 400 days ago
                        // gives 400, which is not below 386, so it is invalid; a purchase date one
                        // day ahead (-1) is still accepted.
                        double totalDays = (DateTime.Today - FullLInfo.PurchaseDate).TotalDays;
                        double validDays = 386.0;
                        Valid = (totalDays >= -1.0 && totalDays < validDays);
                        MaxDate = FullLInfo.PurchaseDate.AddDays(validDays);
                    }
                }
                else if (FullLInfo.LType == PIDType.Users1_Years3 || FullLInfo.LType == PIDType.Users5_Years3 ||
                         FullLInfo.LType == PIDType.Users10_Years3 || FullLInfo.LType == PIDType.Users25_Years3 ||
                         FullLInfo.LType == PIDType.Users100_Years3 || FullLInfo.LType == PIDType.Site_Years3 ||
                         FullLInfo.LType == PIDType.Enterprise_Years3 || FullLInfo.LType == PIDType.UsersC_Years3)
                {
                    Upgradable = false;
                    if (ReleaseDate <= DateTime.Today.AddDays(1.0))
                    {
                        double totalDays = (DateTime.Today - FullLInfo.PurchaseDate).TotalDays;
                        // Same rule as the one-year case, but with 1116 days allowed.
                        double validDays = 1116.0;
                        Valid = (totalDays >= -1.0 && totalDays < validDays);
                        MaxDate = FullLInfo.PurchaseDate.AddDays(validDays);
                    }
                }
                else if (FullLInfo.LType == PIDType.OAE_AEP)
                {
                    path = Path.Combine(folderName, GetUpgradeFileName());
                    content = ReadFileContent(path);
                    // Without an upgrade file this type returns with Valid false and OnFileRead is
                    // not raised.
                    if (string.IsNullOrWhiteSpace(content)) return;
                    ParseFileContent(UpgradeIdInfo, UpgradeLInfo, content);

                    // Both files must map to the same seat group, and the main edition must be at
                    // least the upgrade's. For example, Users_1_Basic and OAE_AEP both map to 1.
                    Valid = GetBaseProductOption(FullLInfo.LType) ==
                            GetBaseProductOption(UpgradeLInfo.LType) &&
                            FullLInfo.Edition >= Editions.Basic && UpgradeLInfo.Edition >= Editions.Basic &&
                            FullLInfo.Edition >= UpgradeLInfo.Edition;
                }
                else if (FullLInfo.PurchaseDate.AddMonths(3) >= ReleaseDate)
                {
                    // Recent purchase: the main licence is valid on its own if its edition is
                    // Basic or higher. If no upgrade file exists, the method returns with that
                    // result.
                    Valid = FullLInfo.Edition >= Editions.Basic;

                    if (!Valid) return;

                    path = Path.Combine(folderName, GetUpgradeFileName());
                    content = ReadFileContent(path);
                    if (string.IsNullOrWhiteSpace(content)) return;

                    // Valid is cleared so that an exception during the upgrade parse does not
                    // leave the earlier true value in place.
                    Valid = false;
                    ParseFileContent(UpgradeIdInfo, UpgradeLInfo, content);

                    // The upgrade counts only if it is also recent, has the same seat group and
                    // has a strictly higher edition than the main file.
                    Valid = UpgradeLInfo.PurchaseDate.AddMonths(3) >= ReleaseDate &&
                            GetBaseProductOption(FullLInfo.LType) ==
                            GetBaseProductOption(UpgradeLInfo.LType) &&
                            FullLInfo.Edition >= Editions.Basic && UpgradeLInfo.Edition > FullLInfo.Edition;

                    if (!Valid)
                    {
                        // The upgrade parse may have overwritten the shared Edition, so it is
                        // restored from the main licence before falling back to it.
                        Edition = FullLInfo.Edition;
                        Valid = FullLInfo.Edition >= Editions.Basic;
                    }
                }
                else
                {
                    path = Path.Combine(folderName, GetUpgradeFileName());
                    content = ReadFileContent(path);
                    if (string.IsNullOrWhiteSpace(content)) return;
                    ParseFileContent(UpgradeIdInfo, UpgradeLInfo, content);

                    // Older purchase: validity depends completely on a recent upgrade file in the
                    // same seat group. Edition keeps whatever the upgrade parse set.
                    Valid = UpgradeLInfo.PurchaseDate.AddMonths(3) >= ReleaseDate &&
                            GetBaseProductOption(FullLInfo.LType) ==
                            GetBaseProductOption(UpgradeLInfo.LType) &&
                            FullLInfo.Edition >= Editions.Basic && UpgradeLInfo.Edition >= Editions.Basic;
                }
            }

            // Key carries the content read last, which is the upgrade file's content when a branch
            // above read it.
            OnFileRead?.Invoke(this, new StringEventArgs { Key = content });
        }

        /// <summary>
        /// Fills pinfo from hex-encoded content, and sets the shared Edition as a side effect. It
        /// stops at the first code whose decryption starts with that same code.
        /// </summary>
        private void ParseFileContent(PIdInfo idInfo, PLInfo pinfo, string content)
        {
            // Content shorter than 90 characters uses the legacy format; exactly 90 or more uses
            // the typed format below.
            if (content.Length < 90)
            {
                ParseLegacyContent(pinfo, content);
                return;
            }
            // Only types with at least one code, all of them 9 characters long, are tried, in enum
            // order.
            foreach (PIDType t in Enum.GetValues(typeof(PIDType)).Cast<PIDType>().Where(
                         t => idInfo.pidsByType[t].Length != 0).Where
                     (t => idInfo.pidsByType[t].All(code => code.Length == 9)))
            {
                foreach (string code in idInfo.pidsByType[t])
                {
                    string decrypted = Cryptography.DecryptFromByteArray(Cryptography.GetBytesFromHexString(content), code);
                    if (!decrypted.StartsWith(code))
                        continue;

                    // LType is set before the line count is checked, so a key match whose payload
                    // does not have exactly four lines still records the type.
                    pinfo.LType = t;
                    decrypted = decrypted.Remove(0, code.Length);
                    // The rest of the text after the code prefix is itself hex and is decrypted
                    // again with the same code. Its lines are name, purchase date and quantity
                    // after an unused first line.
                    decrypted = Cryptography.DecryptFromByteArray(Cryptography.GetBytesFromHexString(decrypted), code);
                    string[] parts = decrypted.Split(new[] { Environment.NewLine }, StringSplitOptions.None);

                    if (parts.Length != 4) return;

                    try
                    {
                        pinfo.RegName = parts[1];
                        // The date is parsed with a fixed culture, so it does not depend on the
                        // machine's locale.
                        pinfo.PurchaseDate = Convert.ToDateTime(parts[2],
                            new CultureInfo(dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486282)));
                        pinfo.Quantity = int.Parse(parts[3]);

                        string lTypeStr = t.ToString();

                        // Edition is chosen from the suffix of the enum name. If no rule matches,
                        // Edition keeps its earlier value, which is then copied into pinfo.
                        if (lTypeStr.EndsWith(dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486093)))
                        {
                            Edition = Editions.Basic;
                        }
                        else if (lTypeStr.EndsWith(dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486073)))
                        {
                            Edition = Editions.Standard;
                        }
                        else if (lTypeStr.EndsWith(dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486058)) ||
                                 lTypeStr.Equals(dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486055)))
                        {
                            Edition = Editions.Ultimate;
                        }
                        else if (lTypeStr == PIDType.Demo_30_Days.ToString())
                        {
                            Edition = Editions.Ultimate;
                        }

                        pinfo.Edition = Edition;

                        return;
                    }
                    catch
                    {
                        // A bad date or quantity ends parsing with pinfo only partly filled and no
                        // further codes tried.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Accepts only OAE_AEP codes from the main table, even when it is called for the upgrade
        /// file. It matches when the double decryption returns exactly the code.
        /// </summary>
        private void ParseLegacyContent(PLInfo pinfo, string content)
        {
            if (content.Length > 90) return;

            foreach (var t in
                     new[] { PIDType.OAE_AEP }.Where(ContainsLegacyCodes).Where(t =>
                         FullIdInfo.pidsByType[t].All(x => x.Length == 9)))
            {
                foreach (var code in FullIdInfo.pidsByType[t])
                {
                    var decrypted = Cryptography.DecryptFromByteArray(
                        Cryptography.GetBytesFromHexString(content), code);
                    if (decrypted.StartsWith(code))
                    {
                        decrypted = decrypted.Remove(0, code.Length);

                        decrypted = Cryptography.DecryptFromByteArray(
                            Cryptography.GetBytesFromHexString(decrypted), code);

                        if (decrypted == code)
                        {
                            pinfo.RegName = dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486037);
                            // The legacy format holds no date or quantity, so fixed values are
                            // used. A purchase date of "now" passes the year check and the
                            // recent-purchase rule.
                            pinfo.PurchaseDate = DateTime.Now;
                            pinfo.Quantity = 1;
                            pinfo.Edition = Editions.Ultimate;
                            pinfo.LType = PIDType.OAE_AEP;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Groups product types by seat count so that the main file and the upgrade file can be
        /// compared. Every unlisted type maps to 1000, so any two unlisted types count as equal.
        /// </summary>
        private static int GetBaseProductOption(PIDType type)
        {
            switch (type)
            {
                case PIDType.OAE_AEP:
                case PIDType.Users_1_Ultimate:
                case PIDType.Users_1_Standard:
                case PIDType.Users_1_Basic:
                    return 1;
                case PIDType.Users_5_Ultimate:
                case PIDType.Users_5_Standard:
                    return 5;
                case PIDType.Users_10_Ultimate:
                case PIDType.Users_10_Standard:
                    return 10;
                case PIDType.Users_25_Ultimate:
                case PIDType.Users_25_Standard:
                    return 25;
                case PIDType.Users_100_Ultimate:
                case PIDType.Users_100_Standard:
                    return 100;
                default:
                    return 1000;
            }
        }

        /// <summary>
        /// Returns whole days since the earlier of the stored first-use time and alternativeDate.
        /// For example, a value stored 10 days ago with alternativeDate 20 days ago gives 20.
        /// </summary>
        public int GetDaysUsed(string appName, DateTime alternativeDate, bool useHKCU = true)
        {
            string keyName = string.Empty;
            if (useHKCU)
            {
                keyName = dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486278) + appName;
            }
            else
            {
                keyName = dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486219) + appName;
            }

            string dateName = dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486163);
            string strDate = (string)Registry.GetValue(keyName, dateName, null);
            string format = dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486141);

            // The first call stores the current time, Base64-encoded, so later calls count from
            // that point.
            if (string.IsNullOrEmpty(strDate))
            {
                strDate = DateTime.Now.ToString(format);
                strDate = Convert.ToBase64String(Encoding.UTF8.GetBytes(strDate));
                Registry.SetValue(keyName, dateName, strDate, RegistryValueKind.String);
            }

            // base 64 decode
            strDate = Encoding.UTF8.GetString(Convert.FromBase64String(strDate));

            // A stored time that cannot be parsed, or is not in the past, gives 1000 instead of a
            // day count.
            if (DateTime.TryParseExact(strDate, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime storedDate) && storedDate < DateTime.Now)
            {
                DateTime dateToUse = storedDate < alternativeDate ? storedDate : alternativeDate;

                return (DateTime.Now - dateToUse).Days;
            }

            return 1000;
        }
        /// <summary>
        /// Used as a filter so that the legacy parser skips types that have no codes.
        /// </summary>
        private bool ContainsLegacyCodes(PIDType t)
        {
            return FullIdInfo.pidsByType[t].Length != 0;
        }
    }
}
