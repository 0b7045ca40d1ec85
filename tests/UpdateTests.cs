/*
 * Runs Update.exe under Mono with a temp registry and checks its output and the files it writes,
 * plus one in-process call of its Main. The theory installs one built package from a folder, a zip
 * or an RSS feed into a database that already holds an older install for the same owner. Another
 * test registers a template folder and a devenv path, then checks the zip copy and the
 * template-cache rebuild.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Blueprints.Tests
{
    public class UpdateTests
    {
        private const string Owner = "6f1c2a34-1111-4222-8333-944455566677";

        [Theory]
        [InlineData("-BPMDIR")]
        [InlineData("-BPMZIP")]
        [InlineData("-BPMRSS")]
        public void InstallsAPackageThatEVVADEXBuilt(string arg)
        {
            var bp = new BlueprintProject();
            bp.Run();
            string db = MonoHost.TempDir();
            // old.txt must be gone afterwards, so an install replaces the owner's folder rather
            // than merging into it.
            Directory.CreateDirectory(Path.Combine(db, Owner));
            File.WriteAllText(Path.Combine(db, Owner, "old.txt"), "an older install");
            // -BPMDIR takes the built package folder, the others start from the zip beside the
            // project.
            string source = arg == "-BPMDIR" ? bp.Package : Path.Combine(bp.Dir, "Acme-RSS.zip");
            if (arg == "-BPMRSS")
            {
                source = Path.Combine(bp.Dir, "feed.xml");
                // The enclosure URL is relative, so it must resolve against the feed's own folder.
                File.WriteAllText(source, "<rss version=\"2.0\"><channel><title>Acme</title><item><title>Acme</title>" +
                    "<enclosure url=\"Acme-RSS.zip\" type=\"application/zip\" /></item></channel></rss>");
            }

            string output = MonoHost.Run("Update.exe", MonoHost.RegistryWith(MonoHost.ExplorerKey, "BPMDBDir", db), "", arg, source);

            Assert.Contains("Installed package " + Owner, output);
            Assert.Equal(bp.Read("Acme_Params.xml"), File.ReadAllText(Path.Combine(db, Owner, "Acme_Params.xml")));
            Assert.Equal("map", File.ReadAllText(Path.Combine(db, Owner, "maps", "m.txt")));
            Assert.False(File.Exists(Path.Combine(db, Owner, "old.txt")));
        }

        [Fact]
        public void TemplateInstallCopiesTheZipThenRebuildsTheTemplateCache()
        {
            string templates = MonoHost.TempDir();
            string zip = Path.Combine(MonoHost.TempDir(), "Acme_template.zip");
            File.WriteAllText(zip, "template");
            // Values are key, name, value triples under HKLM.
            string reg = MonoHost.RegistryWith(
                @"SOFTWARE\Microsoft\VisualStudio\9.0\VSTemplate\Project", "UserFolder", templates,
                @"SOFTWARE\Microsoft\VisualStudio\9.0\Setup\VS", "EnvironmentPath", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devenv.exe"));

            string output = MonoHost.Run("Update.exe", reg, "", "-BPMTEMPLATE", "CSharp", "Acme", zip, "Acme.zip");
            // The copy lands under the template folder as language, then project name, then the
            // target file name.
            Assert.Equal("template", File.ReadAllText(Path.Combine(templates, "CSharp", "Acme", "Acme.zip")));
            Assert.Contains("devenv stand-in ran: /setup", output);

            output = MonoHost.Run("Update.exe", reg, "", "-BPMSETUP");
            Assert.Contains("Rebuilding Visual Studio Project Template Cache", output);
            Assert.Contains("devenv stand-in ran: /setup", output);
        }

        [Fact]
        public void ATildeArgumentEndsQuietlyAndABadOneIsShown()
        {
            // A tilde-led argument ends with no output at all, even with an empty registry.
            Assert.Equal("", MonoHost.Run("Update.exe", MonoHost.RegistryWith(), "", "~/ignored"));

            MonoHost.InProcessRegistry("BPMDBDir", MonoHost.TempDir());
            // Main is static and non-public, so it is found by reflection and run on a UI thread,
            // where the bad switch's message box is closed and its text returned.
            MethodInfo main = Assembly.Load("Update").GetType("Update.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            Assert.Equal(new[] { "bad command line arg: -BPMNONE" },
                MonoHost.ClosingDialogs(() => main.Invoke(null, new object[] { new[] { "-BPMNONE" } })));
        }
    }
}
