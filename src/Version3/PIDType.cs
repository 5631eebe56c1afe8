/*
 * Lists the version 3 license types. No member sets a value, so each member's number is its
 * position: Demo_30_Days is 0 and UsersC_Ultimate is 33.
 */
namespace Decryption.Version3
{
    /// <summary>
    /// License types, in the order PIdInfo.InitializePidMap lists them; each has an entry there.
    /// </summary>
    public enum PIDType
    {
        Demo_30_Days,
        OAE_AEP,
        Users_1_Basic,
        Users_1_Standard,
        Users_1_Ultimate,
        Users_5_Standard,
        Users_5_Ultimate,
        Users_10_Standard,
        Users_10_Ultimate,
        Users_25_Standard,
        Users_25_Ultimate,
        Users_100_Standard,
        Users_100_Ultimate,
        Site_Standard,
        Site_Ultimate,
        Enterprise_Standard,
        Enterprise_Ultimate,
        /// <summary>
        /// From Users1_Years1, number 17, the names give a term in years instead of an edition.
        /// </summary>
        Users1_Years1,
        Users1_Years3,
        Users5_Years1,
        Users5_Years3,
        Users10_Years1,
        Users10_Years3,
        Users25_Years1,
        Users25_Years3,
        Users100_Years1,
        Users100_Years3,
        Site_Years1,
        Site_Years3,
        Enterprise_Years1,
        Enterprise_Years3,
        /// <summary>
        /// Inserting or reordering members shifts the number of every later member.
        /// </summary>
        UsersC_Years1,
        UsersC_Years3,
        UsersC_Ultimate
    }
}
