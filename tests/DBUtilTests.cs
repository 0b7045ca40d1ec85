/*
 * Runs DBUtil.exe as a separate process with a registry whose BPMDBDir points at a temp folder.
 * The first test captures the two database files into Backup, changes them, then restores them.
 * The second checks the message when the value is missing and the silent exit on an unknown
 * argument.
 */
using System.IO;
using Xunit;

namespace Blueprints.Tests
{
    public class DBUtilTests
    {
        [Fact]
        public void CaptureThenRestoreCopiesBothDatabaseFiles()
        {
            string db = MonoHost.TempDir();
            Directory.CreateDirectory(Path.Combine(db, "Backup"));
            File.WriteAllText(Path.Combine(db, "BlueprintsDB.mdf"), "data v1");
            File.WriteAllText(Path.Combine(db, "BlueprintsDB_log.LDF"), "log v1");
            string reg = MonoHost.RegistryWith(MonoHost.ExplorerKey, "BPMDBDir", db + "/");

            string output = MonoHost.Run("DBUtil.exe", reg, "\n", "-BPMCAPTURE");
            Assert.Contains("Copied to Backup directory", output);
            Assert.Equal("data v1", File.ReadAllText(Path.Combine(db, "Backup", "BlueprintsDB.mdf")));
            // Capture writes the log backup with a lower-case .ldf extension, while restore writes
            // back to the upper-case .LDF name.
            Assert.Equal("log v1", File.ReadAllText(Path.Combine(db, "Backup", "BlueprintsDB_log.ldf")));

            // Changing the live files shows that restore copies from Backup rather than leaving
            // the current files in place.
            File.WriteAllText(Path.Combine(db, "BlueprintsDB.mdf"), "data v2");
            File.WriteAllText(Path.Combine(db, "BlueprintsDB_log.LDF"), "log v2");
            output = MonoHost.Run("DBUtil.exe", reg, "\n", "-BPMRESTORE");
            Assert.Contains("Restored from Backup directory", output);
            Assert.Equal("data v1", File.ReadAllText(Path.Combine(db, "BlueprintsDB.mdf")));
            Assert.Equal("log v1", File.ReadAllText(Path.Combine(db, "BlueprintsDB_log.LDF")));
        }

        [Fact]
        public void UnsetValueIsReportedAndOtherArgumentsEndQuietly()
        {
            Assert.Contains("BPMDBDir registry key not set", MonoHost.Run("DBUtil.exe", MonoHost.RegistryWith(), "", "-BPMCAPTURE"));
            // An unknown switch prints nothing at all, so the output must be empty.
            Assert.Equal("", MonoHost.Run("DBUtil.exe", MonoHost.RegistryWith(MonoHost.ExplorerKey, "BPMDBDir", MonoHost.TempDir() + "/"), "", "-OTHER"));
        }
    }
}
