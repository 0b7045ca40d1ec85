/*
 * Reads a database folder path from the registry and, depending on the first argument, copies the
 * data and log files into its Backup subfolder or copies them back. Paths are built by plain
 * concatenation, so the stored path must end with a separator.
 */
using System;

namespace DBUtil
{
    class Program
    {
        static void Main(string[] args)
        {
            // The default "" covers a missing value; a missing key yields null, and both are
            // caught below.
            string dbPath = (string)Microsoft.Win32.Registry.GetValue(
                @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\BlueprintsExplorer",
                "BPMDBDir", "");
            if (string.IsNullOrEmpty(dbPath))
            {
                Console.WriteLine("BPMDBDir registry key not set");
            }
            else if (args.Length > 0 && args[0] != null)
            {
                // Matching is exact and case-sensitive; any other argument does nothing and prints
                // nothing.
                switch (args[0])
                {
                    case "-BPMCAPTURE":
                        // Create backup file by copying current database
                        System.IO.File.Copy(dbPath + "BlueprintsDB.mdf", dbPath + @"Backup\BlueprintsDB.mdf", true);
                        System.IO.File.Copy(dbPath + "BlueprintsDB_log.LDF", dbPath + @"Backup\BlueprintsDB_log.ldf", true);
                        Console.WriteLine("S+S Blueprints Database Copied to Backup directory");
                        Console.WriteLine("Press Enter to close this window.");
                        // Waits for Enter so the console window stays open.
                        Console.ReadLine();
                        break;
                    case "-BPMRESTORE":
                        // Restore database with backup
                        System.IO.File.Copy(dbPath + @"Backup\BlueprintsDB.mdf", dbPath + "BlueprintsDB.mdf", true);
                        System.IO.File.Copy(dbPath + @"Backup\BlueprintsDB_log.ldf", dbPath + "BlueprintsDB_log.LDF", true);
                        Console.WriteLine("S+S Blueprints Database Restored from Backup directory.  Restart Visual Studio.");
                        Console.WriteLine("Press Enter to close this window.");
                        Console.ReadLine();
                        break;
                }
            }
        }
    }
}
