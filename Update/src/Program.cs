/*
 * Command-line entry point that picks an action from the first argument. Three flags pass the
 * second argument to BPMTestStub update routines. One flag copies a template zip into the Visual
 * Studio 2008 user template folder and then runs devenv /setup; another runs only devenv /setup.
 * Any other argument shows a message box, and BPMServices.StaticInit runs before any dispatch.
 */
using System.IO;
using Microsoft.SoftwareFactories.Blueprints;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;
 
namespace Update {
    class Program {
        
        const string dirArg = "-BPMDIR";
        const string zipArg = "-BPMZIP";
        const string rssArg = "-BPMRSS";
        const string templateArg = "-BPMTEMPLATE";
        const string setupArg = "-BPMSETUP";

        static void Main(string[] args) {
            // No arguments at all is a bad command line, reported below.
            if (args.Length == 0)
                args = new string[] { "" };
            // A first argument starting with "~" exits silently, before initialization.
            if (args[0].StartsWith("~"))
                return;

            BPMServices.StaticInit();


            switch (args[0]) {
                case dirArg:
                    BPMTestStub.testBPMUpdate(args[1]);
                    return;

                case zipArg:
                    BPMTestStub.testBPMZipUpdate(args[1]);
                    return;

                case rssArg:
                    BPMTestStub.testBPMRSSUpdate(args[1]);
                    return;

                case templateArg:
                    // The four values map in order to language, template folder name, source zip
                    // path and target file name.
                    InstallTemplate(args[1], args[2], args[3], args[4]);
                    return;

                case setupArg:
                    // A null language skips the copy and only rebuilds the template cache.
                    InstallTemplate(null, null, null, null);
                    return;
            }
            MessageBox.Show("bad command line arg: " + args[0]);
        }

        static void InstallTemplate(string language, string templateDirName, string zipFileName, string templateName) {
            if (language != null) {
                Console.WriteLine("Installing Solution Template");

                // A missing key gives null and a missing value gives the "" default; either stops
                // before any copy or devenv run.
                string templateDir = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\VisualStudio\\9.0\\VSTemplate\\Project", "UserFolder", "") as string;
                if (templateDir == null || templateDir == "") {
                    MessageBox.Show("Visual Studio 2008 Registry keys for templates not found");
                    return;
                }
                if (!Directory.Exists(templateDir + "\\" + language)) {
                    Directory.CreateDirectory(templateDir + "\\" + language);
                }
                if (!Directory.Exists(templateDir + "\\" + language + "\\" + templateDirName)) {
                    Directory.CreateDirectory(templateDir + "\\" + language + "\\" + templateDirName);
                }
                // Overwrite is true, so a template with the same name is replaced; language
                // CSharp, folder Web and name T.zip give UserFolder\CSharp\Web\T.zip.
                File.Copy(zipFileName, templateDir + "\\" + language + "\\" + templateDirName + "\\" + templateName, true);
            } else {
                Console.WriteLine("Rebuilding Visual Studio Project Template Cache");
            }

            string vsLocation = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\VisualStudio\\9.0\\Setup\\VS", "EnvironmentPath", "") as string;
            if (vsLocation == null || vsLocation == "") {
                MessageBox.Show("Path to DEVENV.EXE not found");
                return;
            }

            Console.WriteLine("Running DEVENV.EXE /SETUP");
            Process p = Process.Start(vsLocation, "/setup");
            // Process.Start may return null when it starts no new process; otherwise this blocks
            // until devenv exits.
            if (p != null) {
                p.WaitForExit();
            }
        }
    }
}
