/*
 * Builds a throw-away blueprint project on disk, runs EVVADEXClass on it and captures its log
 * lines. The constructor writes the configuration, source, content, workflow, extension and
 * command files. Tests may overwrite any of them with Write or Commands before Run, then read the
 * package output with Read. Logged accumulates every LogLine call across all runs of the same
 * instance.
 */
using System;
using System.IO;
using EVVADEX;

namespace Blueprints.Tests
{
    // A small blueprint project "Acme" in a temp folder, laid out as EVVADEX reads it.
    internal class BlueprintProject : EVVADEXLogger
    {
        public readonly string Dir;
        public readonly System.Text.StringBuilder Logged = new System.Text.StringBuilder();

        /// <summary>
        /// extraConfig is spliced in just before the closing Configuration tag, so callers can add
        /// elements such as includeSource.
        /// </summary>
        public BlueprintProject(string extraConfig = "")
        {
            Dir = Path.Combine(MonoHost.TempDir(), "Acme");
            foreach (string sub in new[] { "Properties", "Project", "Extensions", "content/info", "content/workflow", "content/extensiondata/maps" })
                Directory.CreateDirectory(Path.Combine(Dir, sub));
            // The entity name and the URLs hold &amp;, so the package tests can check how escaping
            // carries through to Entity.xml and Feeds.xml.
            Write("Properties/Config.xml",
                "<Configuration autoworkflowdisplay=\"true\">\n" +
                "  <project name=\"Acme\" />\n" +
                "  <entity name=\"Acme &amp; Sons\" url=\"http://acme.example/?a=1&amp;b=2\" guid=\"6f1c2a34-1111-4222-8333-944455566677\" />\n" +
                "  <feed page=\"http://acme.example/news?a=1&amp;b=2\" url=\"http://acme.example/rss\" interval=\"60\" />\n" +
                "  <config_command type=\"CONFIGURE\" description=\"\" />\n" +
                "  <feedbackemail value=\"bp@acme.example\" />\n" +
                "  <menus><menu caption=\"Build it\" visibility=\"ThisProject\" command=\"BUILDIT\" /></menus>\n" +
                "  <resources><resource id=\"Filter\" host=\"Acme.Filters.dll\" class=\"Acme.Filters.MenuFilter\" description=\"menu filter\" /></resources>\n" +
                "  <customactions><customaction command=\"AcceptEula\" arg=\"eula.rtf\" /></customactions>\n" +
                extraConfig +
                "</Configuration>\n");
            Write("Project/Program.cs", "class Program { }");
            Write("content/readme.txt", "readme");
            Write("content/info/about.txt", "about");
            Write("content/extensiondata/maps/m.txt", "map");
            Write("content/workflow/project.workflow.txt", "Acme.workflow.mht\r\nStep one;step1.mht\r\n");
            // One DLL name starts with the project name and one does not;
            // ManifestTypesFollowTheFileKind expects them typed extension and extlib.
            Write("Extensions/Acme.Commands.dll", "MZ");
            Write("Extensions/Helper.dll", "MZ");
            // An empty key, as on BUILDIT, is accepted. BUILDIT is also the command the menu in
            // Config.xml names.
            Commands("// key;cmd;class;host", "INFO;INFO_CMD;Acme.Commands.Info;Acme.Commands.dll", ";BUILDIT;Acme.Commands.Build;Acme.Commands.dll");
        }

        /// <summary>
        /// The folder the built package files land in, under Acme_package in the project folder.
        /// </summary>
        public string Package { get { return Path.Combine(Dir, "Acme_package", "Acme-RSS"); } }

        public void Write(string relative, string text)
        {
            File.WriteAllText(Path.Combine(Dir, relative), text);
        }

        public void Commands(params string[] lines)
        {
            // The lines are joined with CRLF and end with one, replacing the whole commands file.
            Write("content/project.commands.txt", string.Join("\r\n", lines) + "\r\n");
        }

        public string Read(string relative)
        {
            return File.ReadAllText(Path.Combine(Package, relative));
        }

        public string Run()
        {
            // This object is passed as the logger, so every line the run logs reaches Logged;
            // Run's string result is returned as it is.
            return new EVVADEXClass(AppDomain.CurrentDomain.BaseDirectory, Dir, "", this).Run();
        }

        public void LogLine(string s)
        {
            Logged.AppendLine(s);
        }
    }
}
