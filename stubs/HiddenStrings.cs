// Stand-in for the obfuscator's string table, which the source does not hold: the file names,
// product IDs, registry key, formats, licence server address and signing key that the managers
// look up. Every look-up returns string.Empty; nothing here decodes or holds those strings.
namespace Decryption
{
    internal static class dje_z5RY5XQ4FGA7G64MNBCV4QYRND4C8CEWMD2_ejd
    {
        internal static string dje_zJ4YEDRDQ_ejd(int id) => string.Empty;
    }

    internal static partial class Cryptography
    {
        internal static class CombineSecurityObfuscation
        {
            internal static string Qu8PCJvS() => string.Empty;
            internal static string KqMKjc3C() => string.Empty;
            internal static string y650EafB() => string.Empty;
            internal static string HZ8jMgJC() => string.Empty;
            internal static string ZmTuY9Ph() => string.Empty;
            internal static string gvbFMIrw() => string.Empty;
            internal static string HIYxV6vK() => string.Empty;
            internal static string swi8TV2G() => string.Empty;
            internal static string kvwb6wNY() => string.Empty;
        }
    }
}
