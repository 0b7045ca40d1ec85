/*
 * Checks the package EVVADEX builds from the BlueprintProject project: the command list and its
 * GUIDs, the params file read back through BASMParamsLib, the entity, feed, workflow and content
 * files, the manifest, the project template and the zips. The cross-checks tie the files together
 * by GUID, so a GUID in Commands.xml must match the one in the params, template and startup files.
 * Other tests rerun the build to check update mode or vary the commands and config. A bad input
 * must throw EVVADEXException, whose message is the path of a log that explains the failure.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using EVVADEX;
using Xunit;

namespace Blueprints.Tests
{
    public class EVVADEXTests
    {
        private static XElement[] CommandsOf(BlueprintProject bp)
        {
            // Commands.xml is read from the package folder, not from Properties; the first test
            // compares the two at its end.
            return XDocument.Parse(bp.Read("Commands.xml")).Root.Elements("command").ToArray();
        }

        [Fact]
        public void RunBuildsThePackageFromTheProject()
        {
            var bp = new BlueprintProject();
            bp.Run();

            var commands = CommandsOf(bp);
            // The first seven commands are the built-in ones in this fixed order, each prefixed
            // with the params file name in braces. Project commands such as BUILDIT come after
            // them.
            Assert.Equal(new[] { "{Acme_Params.xml}BPMSTARTUP", "{Acme_Params.xml}INFO", "{Acme_Params.xml}INSERT_PROJECT",
                "{Acme_Params.xml}FEEDBACK", "{Acme_Params.xml}UNDO", "{Acme_Params.xml}WORKFLOW", "{Acme_Params.xml}CONFIG_VIEWPOINT" },
                commands.Take(7).Select(c => (string)c.Attribute("cmd")));
            Assert.Equal("Acme", (string)commands[0].Attribute("description"));
            var build = commands.Single(c => (string)c.Attribute("cmd") == "BUILDIT");
            Assert.Equal("Acme.Commands.dll", (string)build.Attribute("host"));
            Assert.Equal("Acme.Commands.Build", (string)build.Attribute("class"));

            var param = new BASMParamsLib(bp.Read("Acme_Params.xml")).BPParams;
            Assert.Equal("6f1c2a34-1111-4222-8333-944455566677", param.owner);
            Assert.Equal("Acme", param.proj_name.value);
            // commands[5] is WORKFLOW in the order above, so its GUID must be the params'
            // workflow_guid.
            Assert.Equal((string)commands[5].Attribute("guid"), param.workflow_guid.value);
            Assert.Equal((string)commands.Single(c => (string)c.Attribute("cmd") == "INFO_CMD").Attribute("guid"), param.info_guid.value);
            // The command table holds just the keyless BUILDIT entry, as COMMAND_3 ending in CRLF.
            // INFO_CMD, which has a key, is tied to info_guid instead.
            Assert.Equal("COMMAND_3;" + (string)build.Attribute("guid") + "\r\n", param.command_table.value);
            // The menus list the two built-ins first, then the one from Config.xml.
            Assert.Equal(new[] { "Workflow...", "Feedback...", "Build it" }, param.menus.Select(m => m.caption));
            Assert.Equal(new[] { "BUILDIT", "INFO_CMD" }, param.commands.Select(c => c.cmd).OrderBy(c => c));
            Assert.Equal("Filter", param.resources.Single().id);
            Assert.Contains(param.resources[0].guid, bp.Read("Resources.xml"));
            Assert.Contains("runbeforeinstall=\"true\" command=\"AcceptEula\"", bp.Read("CustomActions.xml"));

            var entity = XDocument.Parse(bp.Read("Entity.xml")).Root;
            Assert.Equal("6f1c2a34-1111-4222-8333-944455566677", (string)entity.Attribute("GUID"));
            // The &amp; entities in Config.xml come out as single ampersands once Entity.xml is
            // parsed. Feeds.xml, checked as raw text, keeps the page URL escaped.
            Assert.Equal("Acme & Sons|http://acme.example/?a=1&b=2", (string)entity.Attribute("name") + "|" + (string)entity.Attribute("url"));
            Assert.Contains("<feed pageURL=\"http://acme.example/news?a=1&amp;b=2\" rssURL=\"http://acme.example/rss\" interval=\"60\" />", bp.Read("Feeds.xml"));
            Assert.StartsWith("Acme.workflow.mht\r\nStep one;step1.mht", bp.Read("Acme.workflow.txt"));
            Assert.True(File.Exists(Path.Combine(bp.Package, "Acme.workflow.mht")));
            // Content files and subfolders land at the package root, without the content or info
            // folder levels.
            Assert.Equal("map", bp.Read("maps/m.txt"));
            Assert.Equal("about", bp.Read("about.txt"));

            string manifest = bp.Read("Manifest.xml");
            foreach (string listed in new[] { "name=\"maps\"", "name=\"readme.txt\"", "name=\"Acme_Params.xml\"", "name=\"Acme_template.zip\"",
                "name=\"Commands.xml\"", "name=\"Feeds.xml\"", "name=\"Resources.xml\"", "name=\"CustomActions.xml\"" })
                Assert.Contains(listed, manifest);

            string template = Path.Combine(bp.Dir, "Acme_package", "Acme_template");
            string csproj = File.ReadAllText(Path.Combine(template, "Acme.csproj"));
            Assert.Contains("<None Include=\"Program.cs\" />", csproj);
            Assert.Contains("BPMStartupGUID=\"" + (string)commands[0].Attribute("guid") + "\"", csproj);
            using (var zip = ZipFile.OpenRead(Path.Combine(bp.Package, "Acme_template.zip")))
                Assert.Equal(new[] { "Acme.csproj", "Program.cs", "_ProjectContext.xml" }, zip.Entries.Select(e => e.FullName).OrderBy(n => n, System.StringComparer.Ordinal));
            // The RSS zip exists both inside Acme_package and at the project root, each holding
            // the manifest.
            foreach (string zipPath in new[] { Path.Combine(bp.Dir, "Acme_package", "Acme-RSS.zip"), Path.Combine(bp.Dir, "Acme-RSS.zip") })
                using (var zip = ZipFile.OpenRead(zipPath))
                    Assert.Contains("Manifest.xml", zip.Entries.Select(e => e.FullName));
            Assert.Contains("BASM RSS build complete", File.ReadAllText(Path.Combine(bp.Dir, "Acme_package", "Acme_BASM.log")));
            Assert.Equal(bp.Read("Commands.xml"), File.ReadAllText(Path.Combine(bp.Dir, "Properties", "Commands.xml")));
        }

        [Fact]
        public void SecondRunUpdatesThePackageKeepingTheArchivedCommands()
        {
            var bp = new BlueprintProject();
            bp.Run();
            string startup = (string)CommandsOf(bp)[0].Attribute("guid");

            bp.Run();
            // A second Run on the same project must detect the first package and log this line. It
            // keeps the startup GUID and the command order, and writes that GUID into
            // StartupGUID.xml.
            Assert.Contains("Previous BASM package detected - Running in Update mode", bp.Logged.ToString());
            var commands = CommandsOf(bp);
            Assert.Equal(startup, (string)commands[0].Attribute("guid"));
            Assert.Equal("{Acme_Params.xml}CONFIG_VIEWPOINT", (string)commands[6].Attribute("cmd"));
            Assert.Contains("BPMStartupGUID=\"" + startup + "\"", File.ReadAllText(Path.Combine(bp.Dir, "Properties", "StartupGUID.xml")));
        }

        [Fact]
        public void ACommandWithoutAHostGetsTheDefaultHost()
        {
            var bp = new BlueprintProject();
            // The DEPLOY record ends with an empty host field, and EVVADEXPlugin.dll is expected
            // in its place. Replacing the commands file also drops INFO.
            bp.Commands(";BUILDIT;Acme.Commands.Build;Acme.Commands.dll", "DEPLOY;DEPLOY_CMD;Acme.Commands.Deploy;");
            bp.Run();
            Assert.Equal("EVVADEXPlugin.dll", (string)CommandsOf(bp).Single(c => (string)c.Attribute("cmd") == "DEPLOY_CMD").Attribute("host"));
        }

        [Fact]
        public void TheSourceZipBuiltIsTheOneTheManifestAndParamsName()
        {
            // includeSource makes the run add a source zip. Its name is taken from the params, so
            // the test assumes nothing after the Acme_BPSOURCE.zip prefix.
            var bp = new BlueprintProject("  <includeSource value=\"true\" />\n");
            bp.Run();
            string name = new BASMParamsLib(bp.Read("Acme_Params.xml")).BPParams.source_zip.value;
            Assert.StartsWith("Acme_BPSOURCE.zip", name);
            Assert.Contains("name=\"" + name + "\"", bp.Read("Manifest.xml"));
            Assert.True(File.Exists(Path.Combine(bp.Package, name)));
        }

        [Theory]
        [InlineData("duplicate key", "Item has already been added", "KEY;A;Acme.A;Acme.A.dll", "KEY;B;Acme.B;Acme.B.dll")]
        [InlineData("bad record", "Invalid data in project.commands.txt: A;Acme.A", "A;Acme.A")]
        [InlineData("host naming rule", "must be named: Acme.xxxx.dll", "KEY;A;Acme.A;Other.dll")]
        public void ABadCommandsFileFailsTheRunAndTheLogSaysWhy(string _, string why, params string[] lines)
        {
            // The first argument only labels the row. The three rows cover a duplicate key, a
            // record with too few fields and a host not named after the project. The exception
            // message is the log's path, and the log must give the cause and the failure banner.
            var bp = new BlueprintProject();
            bp.Commands(lines);
            var e = Assert.Throws<EVVADEXException>(() => bp.Run());
            string log = File.ReadAllText(e.Message);
            Assert.Contains(why, log);
            Assert.Contains("**** BASM Run Failed! ****", log);
        }

        [Fact]
        public void ManifestTypesFollowTheFileKind()
        {
            var bp = new BlueprintProject();
            bp.Run();
            string manifest = bp.Read("Manifest.xml");
            // The two spaces after the name are part of the expected text. Acme.Commands.dll, the
            // host named in the commands file, is typed extension and the other DLL extlib;
            // Entity.xml and Manifest.xml itself are not listed.
            Assert.Contains("<file name=\"Acme.Commands.dll\"  type=\"extension\"", manifest);
            Assert.Contains("<file name=\"Helper.dll\"  type=\"extlib\"", manifest);
            Assert.Contains("name=\"Commands.xml\" version=\"1.0\" friendlyName=\"Commands.xml\" description=\"\" type=\"command\"", manifest);
            Assert.Contains("name=\"maps\" version=\"1.0\" friendlyName=\"maps\" description=\"ContentDirectory\" type=\"contentdir\"", manifest);
            Assert.DoesNotContain("name=\"Entity.xml\"", manifest);
            Assert.DoesNotContain("name=\"Manifest.xml\"", manifest);
        }

        [Fact]
        public void AParamFileWithoutAWorkflowCommandFailsTheRun()
        {
            var bp = new BlueprintProject();
            // This preset Properties/Commands.xml is marked configured and holds only UNDO, with
            // no WORKFLOW command, so the run fails and its log reports a missing param file
            // value.
            bp.Write("Properties/Commands.xml", "<BPMCommands configured=\"true\"><command guid=\"27f932dd-80b7-4856-ad13-397fa099465b\" " +
                "cmd=\"{Acme_Params.xml}UNDO\" host=\"Microsoft.SoftwareFactories.BASMExtension.dll\" class=\"x\" type=\"\" /></BPMCommands>");
            var e = Assert.Throws<EVVADEXException>(() => bp.Run());
            Assert.Contains("Missing param file value", File.ReadAllText(e.Message));
        }
    }
}
