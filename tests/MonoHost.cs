using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Blueprints.Tests
{
    // Runs the programs as their start commands do (mono, MONO_IOMAP=all), with the registry
    // pointed at a temp folder of the test's own; closes the message boxes the parts show.
    internal static class MonoHost
    {
        public const string ExplorerKey = @"SOFTWARE\Microsoft\BlueprintsExplorer";

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "bpt-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // A new temp registry holding the values given as key (under HKLM), name, value, ...;
        // written as Mono keeps them, as `csharp -e Registry.SetValue` would.
        public static string RegistryWith(params string[] keyNameValues)
        {
            string reg = TempDir();
            for (int i = 0; i < keyNameValues.Length; i += 3)
            {
                string keyDir = Path.Combine(reg, "LocalMachine", keyNameValues[i].ToLower().Replace('\\', '/'));
                Directory.CreateDirectory(keyDir);
                string values = Path.Combine(keyDir, "values.xml");
                string old = File.Exists(values) ? File.ReadAllText(values).Replace("</values>\n", "") : "<values>\n";
                File.WriteAllText(values, old + "<value name=\"" + keyNameValues[i + 1] + "\"\ntype=\"string\">" + keyNameValues[i + 2] + "</value>\n</values>\n");
            }
            return reg;
        }

        // The test process's own registry: a temp folder, set before its first use.
        public static void InProcessRegistry(string name, string value)
        {
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", TempDir());
            Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + ExplorerKey, name, value);
        }

        public static string Run(string exe, string registry, string stdin, params string[] args)
        {
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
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

        // Runs action on a UI thread and closes each dialog it shows once done(its text) holds, or
        // lets answer (on the UI thread) close it; returns the texts: a message box's message,
        // another form's controls' text.
        public static string[] ClosingDialogs(Action action, Func<string, bool> done = null, Action<Form> answer = null)
        {
            var texts = new System.Collections.Generic.List<string>();
            var thread = new Thread(() => action());
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            while (!thread.Join(50))
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault();
                if (box == null)
                    continue;
                string text = (string)box.Invoke(new Func<string>(() => box.GetType().Name == "MessageBoxForm"
                    ? (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box)
                    : string.Concat(box.Controls.Cast<Control>().Select(c => c.Text))));
                if (done != null && !done(text))
                    continue;
                texts.Add(text);
                box.Invoke(new Action(() => (answer ?? (f => f.Close()))(box)));
            }
            return texts.ToArray();
        }
    }
}
