using System;
using System.Diagnostics;
using System.IO;

namespace Blueprints.Tests
{
    // Runs the programs as their start commands do (mono, MONO_IOMAP=all), with the registry
    // pointed at a temp folder of the test's own.
    internal static class MonoHost
    {
        public const string ExplorerKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\BlueprintsExplorer";

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "bpt-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Writes one registry value into a new temp registry, as `csharp -e Registry.SetValue` would.
        public static string RegistryWith(string name, string value)
        {
            string reg = TempDir();
            string keyDir = Path.Combine(reg, "LocalMachine", "software", "microsoft", "blueprintsexplorer");
            Directory.CreateDirectory(keyDir);
            if (name != null)
                File.WriteAllText(Path.Combine(keyDir, "values.xml"),
                    "<values>\n<value name=\"" + name + "\"\ntype=\"string\">" + value + "</value>\n</values>\n");
            return reg;
        }

        public static string Run(string exe, string registry, string stdin, params string[] args)
        {
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\" " + string.Join(" ", args))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            using (var p = Process.Start(psi))
            {
                p.StandardInput.Write(stdin);
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                if (!p.WaitForExit(60000)) { p.Kill(); throw new TimeoutException(exe + " did not end"); }
                return output;
            }
        }
    }
}
