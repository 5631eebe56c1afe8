/*
 * Holds product identifier lists for each licence type, one public string array per type, and
 * indexes them by PIDType for lookup. Each array is built when the instance is constructed, but
 * the lookup dictionary stays null until InitializePidMap runs, so callers must invoke it before
 * reading pidsByType. The map stores references to the same arrays, so later edits to their
 * elements show through it, while replacing a whole field after initialisation does not.
 */
using System.Collections.Generic;

namespace Decryption.Version3
{
    public class PIdInfo
    {
        /// <summary>
        /// Each of the 34 fields below is a one-element array whose entry comes from the same call
        /// with the same argument; every instance gets its own new arrays.
        /// </summary>
        public string[] PID_Demo_30_Days = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_OAE_AEP = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users_1_Basic = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users_1_Standard = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users_1_Ultimate = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users_5_Standard = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users_5_Ultimate = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users_10_Standard = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users_10_Ultimate = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users_25_Standard = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users_25_Ultimate = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users_100_Standard = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users_100_Ultimate = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Site_Standard = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Site_Ultimate = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Enterprise_Standard = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Enterprise_Ultimate = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        /// <summary>
        /// The fields from here to the end are keyed by user count and term length rather than
        /// edition, with C standing as its own user tier.
        /// </summary>
        public string[] PID_Users1_Years1 = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users1_Years3 = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users5_Years1 = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users5_Years3 = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users10_Years1 = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users10_Years3 = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users25_Years1 = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users25_Years3 = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users100_Years1 = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Users100_Years3 = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Site_Years1 = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Site_Years3 = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Enterprise_Years1 = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_Enterprise_Years3 = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_UsersC_Years1 = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_UsersC_Years3 = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        public string[] PID_UsersC_Ultimate = new string[1] { dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd.dje_zJ4YEDRDQ_ejd(-1440486128) };

        /// <summary>
        /// Null until InitializePidMap is called; every PIDType member that has a matching field is
        /// a key here.
        /// </summary>
        internal Dictionary<PIDType, string[]> pidsByType;

        /// <summary>
        /// Each call builds a new dictionary and replaces the old one, so holders of the earlier
        /// instance keep the old map, though its arrays are the same objects.
        /// </summary>
        internal void InitializePidMap()
        {
            // The collection initializer calls Add for each pair, which would throw on a repeated
            // key; all 34 keys here are distinct and each points at the field with the matching
            // name.
            pidsByType = new Dictionary<PIDType, string[]>
            {
                { PIDType.Demo_30_Days, PID_Demo_30_Days },
                { PIDType.OAE_AEP, PID_OAE_AEP },
                { PIDType.Users_1_Basic, PID_Users_1_Basic },
                { PIDType.Users_1_Standard, PID_Users_1_Standard },
                { PIDType.Users_1_Ultimate, PID_Users_1_Ultimate },
                { PIDType.Users_5_Standard, PID_Users_5_Standard },
                { PIDType.Users_5_Ultimate, PID_Users_5_Ultimate },
                { PIDType.Users_10_Standard, PID_Users_10_Standard },
                { PIDType.Users_10_Ultimate, PID_Users_10_Ultimate },
                { PIDType.Users_25_Standard, PID_Users_25_Standard },
                { PIDType.Users_25_Ultimate, PID_Users_25_Ultimate },
                { PIDType.Users_100_Standard, PID_Users_100_Standard },
                { PIDType.Users_100_Ultimate, PID_Users_100_Ultimate },
                { PIDType.Site_Standard, PID_Site_Standard },
                { PIDType.Site_Ultimate, PID_Site_Ultimate },
                { PIDType.Enterprise_Standard, PID_Enterprise_Standard },
                { PIDType.Enterprise_Ultimate, PID_Enterprise_Ultimate },
                { PIDType.Users1_Years1, PID_Users1_Years1 },
                { PIDType.Users1_Years3, PID_Users1_Years3 },
                { PIDType.Users5_Years1, PID_Users5_Years1 },
                { PIDType.Users5_Years3, PID_Users5_Years3 },
                { PIDType.Users10_Years1, PID_Users10_Years1 },
                { PIDType.Users10_Years3, PID_Users10_Years3 },
                { PIDType.Users25_Years1, PID_Users25_Years1 },
                { PIDType.Users25_Years3, PID_Users25_Years3 },
                { PIDType.Users100_Years1, PID_Users100_Years1 },
                { PIDType.Users100_Years3, PID_Users100_Years3 },
                { PIDType.Site_Years1, PID_Site_Years1 },
                { PIDType.Site_Years3, PID_Site_Years3 },
                { PIDType.Enterprise_Years1, PID_Enterprise_Years1 },
                { PIDType.Enterprise_Years3, PID_Enterprise_Years3 },
                { PIDType.UsersC_Years1, PID_UsersC_Years1 },
                { PIDType.UsersC_Years3, PID_UsersC_Years3 },
                { PIDType.UsersC_Ultimate, PID_UsersC_Ultimate }
            };
        }
    }
}
