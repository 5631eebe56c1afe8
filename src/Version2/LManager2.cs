/*
 * Reads an encrypted license file from a folder and turns it into a validity verdict, held in the
 * Valid, LifeTime and Upgradable flags and the two PLInfo records. ParseFileContent drives the
 * work. It builds each PIdInfo's PID map, tries a short lifetime license first, and otherwise
 * decodes a full license. For a non-demo full license that is too old, it also reads a second
 * upgrade file and checks it against the full license. All decoding goes through Cryptography's
 * hex-to-bytes and decrypt pair. GetDaysUsed is separate from the rest: it keeps a first-use date
 * in the registry and counts the days since then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;
using System.IO;
using Microsoft.Win32;

namespace Decryption.Version2
{
  /// <summary>
  /// Starts with no license; only ParseFileContent changes the flags from their defaults.
  /// Subclasses can replace FullIdInfo, UpgradeIdInfo and ReleaseDate, since they are protected.
  /// </summary>
  public abstract class LManager2
  {
    private bool _valid;
    private bool _lifeTime;
    private bool _upgradable;
    private PLInfo _fullLInfo;
    private PLInfo _upgradeLInfo;
    private EventHandler<StringEventArgs> _onFileRead;
    protected PIdInfo FullIdInfo;
    protected PIdInfo UpgradeIdInfo;
    /// <summary>
    /// A non-demo full license counts only if its purchase date plus three months is on or after
    /// this date. With the default of now minus three months, that means it was bought within
    /// roughly the last six months.
    /// </summary>
    protected DateTime ReleaseDate;
    public LManager2()
    {
      Valid = false;
      Upgradable = false;
      LifeTime = false;
      FullIdInfo = new PIdInfo();
      UpgradeIdInfo = new PIdInfo();
      FullLInfo = new PLInfo();
      UpgradeLInfo = new PLInfo();
      ReleaseDate = DateTime.Now.AddMonths(-3);
    }

    public bool Valid {
      get { return _valid; }
      set { _valid = value; }
    }

    public bool LifeTime {
      get { return _lifeTime; }
      set { _lifeTime = value; }
    }

    public bool Upgradable {
      get { return _upgradable; }
      set { _upgradable = value; }
    }

    public PLInfo FullLInfo {
      get { return _fullLInfo; }
      set { _fullLInfo = value; }
    }

    public PLInfo UpgradeLInfo {
      get { return _upgradeLInfo; }
      set { _upgradeLInfo = value; }
    }

    /// <summary>
    /// Raised at the end of ParseFileContent with the last file text read, unless an early return
    /// skips it.
    /// </summary>
    public EventHandler<StringEventArgs> OnFileRead {
      get { return _onFileRead; }
      set { _onFileRead = value; }
    }


    /// <summary>
    /// Get license file name from encrypted string
    /// </summary>
    /// <returns>File Name</returns>
    public static string GetFileName()
    {
      // The decrypted name is combined with the caller's folder in ParseFileContent.
      return DecryptText(dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486370));
    }

    /// <summary>
    /// Get upgrade file name from encrypted string
    /// </summary>
    /// <returns>Upgrade File Name</returns>
    public static string GetUpgradeFileName()
    {
      return DecryptText(dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486341));
    }


    /// <summary>
    /// Decode license boxes
    /// </summary>
    /// <param name="message">String message to be decoded</param>
    /// <param name="password">Password need to decode encrypted message</param>
    /// <returns>Decoded string</returns>
    public static string DecodeMessage(string message, string password)
    {
      // Same hex-then-decrypt pipeline as DecryptText, but with a caller-supplied password.
      return Cryptography.DecryptFromByteArray(Cryptography.GetBytesFromHexString(message), password);
    }

    /// <summary>
    /// Read encrypted string, Convert to bytes array and then convert the array to string using hardcoded password
    /// </summary>
    /// <param name="encrypted">Encrypted hex string</param>
    /// <returns>Decrypted string</returns>
    private static string DecryptText(string encrypted)
    {
      // Hex string to bytes, then decrypted with a fixed key from the lookup.
      return Cryptography.DecryptFromByteArray(
              Cryptography.GetBytesFromHexString(encrypted),
              dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486300));
    }

    /// <summary>
    /// Read file license content
    /// </summary>
    /// <param name="fileName">Full file name with extention</param>
    /// <returns>File content</returns>
    private string ReadFileContent(string fileName)
    {
      // Empty stands for a missing or unreadable file; callers treat empty or whitespace as "no
      // license" and return early.
      var content = string.Empty;
      if (File.Exists(fileName))
      {
        try
        {
          content = File.ReadAllText(fileName);
        }
        catch
        {
          //Ignore Exception
        }
      }
      return content;
    }


    /// <summary>
    /// Parse file content and fill PIDs and license info
    /// </summary>
    /// <param name="folderName">File license location</param>
    public void ParseFileContent(string folderName)
    {
      // These early returns leave the result of any previous call in place.
      if (string.IsNullOrEmpty(folderName) || !Directory.Exists(folderName))
      {
        return;
      }
      var fileName = Path.Combine(folderName, GetFileName());
      var content = ReadFileContent(fileName);

      if (string.IsNullOrWhiteSpace(content))
      {
        return;
      }

      // State is reset only once license text has actually been found.
      Valid = false;
      Upgradable = false;
      FullLInfo = new PLInfo();
      UpgradeLInfo = new PLInfo();

      // Must run before the checks below, which index PidMap; rebuilding on each call picks up any
      // PID arrays that were reassigned.
      FullIdInfo.FillPidMap();
      UpgradeIdInfo.FillPidMap();

      //Check lifetime license first
      CheckLifeTimeLicense(content);

      // A lifetime hit skips the full-license path, so Upgradable stays false.
      if (!Valid)
      {
        ParseLicense(FullIdInfo, FullLInfo, content);
        // Both fields are set only when ParseLicense decoded every payload line; otherwise Valid
        // stays false.
        if ((FullLInfo.Quantity > 0) && (FullLInfo.PurchaseDate > DateTime.MinValue))
        {
          // A demo is never upgradable and is valid for 30 days from its purchase date.
          Upgradable = FullLInfo.LType != PIDType.Demo_30_Days;
          if (FullLInfo.LType == PIDType.Demo_30_Days)
          {
            Valid = DateTime.Now <= FullLInfo.PurchaseDate.AddDays(30);
          }
          else
          {
            if (FullLInfo.PurchaseDate.AddMonths(3) >= ReleaseDate)
            {
              Valid = true;
            }
            else
            {
              // Reached for an older non-demo license; if the upgrade file is missing, the method
              // returns without raising OnFileRead.
              fileName = Path.Combine(folderName, GetUpgradeFileName());
              content = ReadFileContent(fileName);
              if (string.IsNullOrWhiteSpace(content))
              {
                return;
              }

              ParseLicense(UpgradeIdInfo, UpgradeLInfo, content);
              // The upgrade must be recent enough and of the same type as the full license.
              Valid = UpgradeLInfo.PurchaseDate.AddMonths(3) >= ReleaseDate &&
                      UpgradeLInfo.LType == FullLInfo.LType;
            }
          }
        }
      }

      if (OnFileRead != null)
      {
        // If the upgrade file was read, content now holds its text, not the main file's.
        OnFileRead(this, new StringEventArgs { Key = content });
      }
    }


    /// <summary>
    /// Decrypt string using the first PID of the lifetime, standard, professional and enterprise types. License string must be at most 90 chars
    /// </summary>
    /// <param name="license">License string</param>
    private void CheckLifeTimeLicense(string license)
    {
      // Lifetime licenses are at most 90 chars, while ParseLicense needs at least 90, so text of
      // exactly 90 chars is tried by both.
      if (license.Length > 90)
      {
        return;
      }

      // LifeTime is reset only for short text; longer text leaves its previous value.
      LifeTime = false;

      var lifeTimeTypes = new[]
        {
          PIDType.LifeTime, PIDType.Standard, PIDType.Professional, PIDType.Enterprise
        };
      // Keeps only types whose PID array is non-empty and made entirely of 9-char PIDs; only the
      // first PID of each is used as the key.
      var candidates =
        lifeTimeTypes.Where(type => FullIdInfo.PidMap[type].Length != 0)
        .Where(type => FullIdInfo.PidMap[type].All(pid => pid.Length == 9));

      foreach (var pidType in candidates)
      {
        var bytes = Cryptography.GetBytesFromHexString(license);
        var key = FullIdInfo.PidMap[pidType][0];
        var decrypted = Cryptography.DecryptFromByteArray(bytes, key);
        // Two-stage check: the decryption must start with the key, and the hex remainder must
        // decrypt to exactly the key.
        if (decrypted.StartsWith(key))
        {
          decrypted = decrypted.Remove(0, key.Length);
          decrypted = Cryptography.DecryptFromByteArray(Cryptography.GetBytesFromHexString(decrypted), key);
          if (decrypted != key)
          {
            // A prefix match whose second stage differs ends the whole search, leaving Valid
            // false.
            break;
          }

          Valid = true;
          LifeTime = true;
          return;
        }
      }
    }

    /// <summary>
    /// Decrypt License string and fill parameters
    /// </summary>
    /// <param name="idInfo">Product IDs</param>
    /// <param name="licenseInfo">License Info</param>
    /// <param name="license">License string</param>
    private void ParseLicense(PIdInfo idInfo, PLInfo licenseInfo, string license)
    {
      if (license.Length < 90)
      {
        return;
      }

      // Every type except LifeTime, in enum declaration order. Every PID of each type is tried,
      // and the first key whose decryption starts with that key decides the type.
      var candidates = Enum.GetValues(typeof(PIDType)).Cast<PIDType>()
        .Except(new[] { PIDType.LifeTime })
        .Where(type => idInfo.PidMap[type].Length != 0)
        .Where(type => idInfo.PidMap[type].All(pid => pid.Length == 9));

      foreach (var pidType in candidates)
      {
        foreach (var key in idInfo.PidMap[pidType])
        {
          var decrypted = Cryptography.DecryptFromByteArray(
            Cryptography.GetBytesFromHexString(license), key);
          if (decrypted.StartsWith(key))
          {
            // LType is set before the payload is checked, so it stays set even if the payload is
            // rejected.
            licenseInfo.LType = pidType;
            decrypted = decrypted.Remove(0, key.Length);
            decrypted = Cryptography.DecryptFromByteArray(Cryptography.GetBytesFromHexString(decrypted), key);
            // Expects four Environment.NewLine-separated lines: an unused first line, then the
            // name, the purchase date and the quantity.
            var parts = decrypted.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            if (parts.Length != 4)
            {
              return;
            }
            // On a parse failure, fields assigned before it keep their values; Quantity stays 0,
            // so ParseFileContent treats the license as invalid.
            try
            {
              licenseInfo.RegName = parts[1];
              licenseInfo.PurchaseDate = Convert.ToDateTime(parts[2], new CultureInfo(dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486282)));
              licenseInfo.Quantity = int.Parse(parts[3]);
            }
            catch
            {
              //Ignore Exception
            }
            return;
          }
        }
      }
    }


    /// <summary>
    /// Return the amount of days that has been used since the use of your application started to be used
    /// </summary>
    /// <param name="appName">Application name to be used in Regedit</param>
    /// <param name="alternativeDate">Alternative start date; the earlier of it and the registered date is used</param>
    /// <returns>Number of days in use</returns>
    public int GetDaysUsed(string appName, DateTime alternativeDate, bool useHKCU = true)
    {
      // The registry key path depends on useHKCU; appName is appended to the chosen prefix.
      var keyName = string.Empty;

      if (useHKCU)
      {
        keyName = dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486278) + appName;
      }
      else
      {
        keyName = dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486219) + appName;
      }

      var valueName = dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486163);

      // A null result (missing key or value) is handled below by writing the current time.
      var value = (string)Registry.GetValue(keyName, valueName, null);

      var format = dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486141);
      if (string.IsNullOrEmpty(value))
      {
        // On first use, the current time is stored as Base64 of its UTF-8 text in a fixed format.
        value = DateTime.Now.ToString(format);
        value = Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
        Registry.SetValue(keyName, valueName, value, RegistryValueKind.String);
      }

      value = Encoding.UTF8.GetString(Convert.FromBase64String(value));
      // Stored text that does not match the format gives 1000 days.
      if (!DateTime.TryParseExact(value, format, CultureInfo.InvariantCulture, DateTimeStyles.None,
                                        out DateTime storedDate))
      {
        return 1000;
      }

      // The earlier of the stored date and alternativeDate is used; Days counts whole days only,
      // so 2.9 days gives 2.
      var startDate = storedDate < alternativeDate ? storedDate : alternativeDate;
      //Return # of Days
      return (DateTime.Now - startDate).Days;
    }
  }

  /// <summary>
  /// Holds the PID arrays per product type as public fields, so callers can replace them before
  /// FillPidMap runs.
  /// </summary>
  public class PIdInfo
  {
    /// <summary>
    /// Null until FillPidMap runs.
    /// </summary>
    internal Dictionary<PIDType, string[]> PidMap;
    //One or more PIDs per product type, 9 chars each
    public string[] PID_LifeTime =
      {
        dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128)
      };
    public string[] PID_Standard =
      {
        dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128)
      };
    public string[] PID_Professional =
      {
        dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128)
      };
    public string[] PID_Site =
      {
        dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128)
      };
    public string[] PID_Enterprise =
      {
        dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128)
      };
    public string[] PID_Users_5 =
      {
        dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128)
      };
    public string[] PID_Users_10 =
      {
        dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128)
      };
    public string[] PID_Users_15 =
      {
        dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128)
      };
    public string[] PID_Users_20 =
      {
        dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128)
      };
    public string[] PID_Users_25 =
      {
        dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128)
      };
    public string[] PID_Users_100 =
      {
        dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128)
      };
    public string[] PID_Demo_30_Days =
      {
        dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128)
      };

    internal void FillPidMap()
    {
      // Stores references to the arrays rather than copies, with an entry for each of the twelve
      // enum values, so the lookups in LManager2 never miss.
      PidMap = new Dictionary<PIDType, string[]>
      {
        {PIDType.LifeTime, PID_LifeTime},
        {PIDType.Standard, PID_Standard},
        {PIDType.Professional, PID_Professional},
        {PIDType.Site, PID_Site},
        {PIDType.Enterprise, PID_Enterprise},
        {PIDType.Users_5, PID_Users_5},
        {PIDType.Users_10, PID_Users_10},
        {PIDType.Users_15, PID_Users_15},
        {PIDType.Users_20, PID_Users_20},
        {PIDType.Users_25, PID_Users_25},
        {PIDType.Users_100, PID_Users_100},
        {PIDType.Demo_30_Days, PID_Demo_30_Days}
      };
    }
  }

  /// <summary>
  /// The declaration order sets the order in which ParseLicense tries types.
  /// </summary>
  public enum PIDType
  {
    LifeTime,
    Standard,
    Professional,
    Site,
    Enterprise,
    Users_5,
    Users_10,
    Users_15,
    Users_20,
    Users_25,
    Users_100,
    Demo_30_Days
  }

  /// <summary>
  /// MinValue and a zero Quantity mark a license that was not fully decoded.
  /// </summary>
  public class PLInfo
  {
    public PIDType LType = PIDType.Standard;
    public DateTime PurchaseDate = DateTime.MinValue;
    public string RegName = string.Empty;
    public int Quantity;
  }

  public class StringEventArgs : EventArgs
  {
    /// <summary>
    /// Carries the raw license file text.
    /// </summary>
    public string Key { get; set; }
  }

}
