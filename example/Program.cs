/*
 * Runs the three license manager versions over one folder taken from the first command-line
 * argument, printing the key of each file-read event and then each manager's result. Versions 2
 * and 3 are driven through ParseFileContent, and version 4 through ReadLicenseFiles.
 */
using System;

namespace Example
{
    class Manager2 : Decryption.Version2.LManager2 { }
    class Manager3 : Decryption.Version3.LManager3 { }
    class Manager4 : Decryption.Version4.LManager4 { }

    /// <summary>
    /// Checks the license files in the folder named on the command line, as a caller does.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            // With no argument the folder is an empty string, which is passed unchanged to all
            // three managers.
            string folder = args.Length > 0 ? args[0] : string.Empty;

            var manager2 = new Manager2 { OnFileRead = (s, e) => Console.WriteLine("LManager2 read: " + e.Key) };
            manager2.ParseFileContent(folder);
            var manager3 = new Manager3 { OnFileRead = (s, e) => Console.WriteLine("LManager3 read: " + e.Key) };
            manager3.ParseFileContent(folder);
            var manager4 = new Manager4 { OnFileRead = (s, e) => Console.WriteLine("LManager4 read: " + e.Key) };
            manager4.ReadLicenseFiles(folder);

            // Results are printed only after all three reads have run.
            Console.WriteLine("LManager2: Valid=" + manager2.Valid);
            Console.WriteLine("LManager3: Valid=" + manager3.Valid + ", Edition=" + manager3.Edition);
            Console.WriteLine("LManager4: Valid=" + manager4.Valid + ", MaxDate=" + manager4.MaxDate.ToString("yyyy-MM-dd"));
        }
    }
}
