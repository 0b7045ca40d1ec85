/*
 * Exercises the multi-config plugin in process against a temp package database registered in the
 * test process's registry. Each test builds and installs the blueprint package, makes a
 * one-project solution, then drives the plugin's commands and answers their dialogs through the
 * ClosingDialogs loop. The constructor copies the test assembly into the blueprint's Extensions
 * folder, so PackageExtension handles the package's PACKAGE command and records each run in the
 * static Ran list. Tests then check the solution's projects, the MultiConfig XML stored against
 * the app project, the package menu, installed content and Ran.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BlueprintsMenuTypes;
using EnvDTE;
using Microsoft.SoftwareFactories.Blueprints;
using Microsoft.VisualStudio.Shell;
using Xunit;
using Project = EnvDTE.Project;

namespace Blueprints.Tests
{
    // A blueprint's own command, from its Extensions/ DLL.
    public class PackageExtension : BPMExtensionBase
    {
        /// <summary>
        /// Records the command and the target project's path so a test can see which project it ran
        /// on; Target is cast to Project, so a target of any other type throws here.
        /// </summary>
        public override void execute(string command, BPMContextBase context)
        {
            MultiConfigTests.Ran.Add(command + " on " + ((Project)context.Target).FullName);
        }
    }

    public class MultiConfigTests
    {
        /// <summary>
        /// Static so the PackageExtension instance made from the command line can reach it without
        /// a handle from the test; the constructor clears it before each test.
        /// </summary>
        public static readonly List<string> Ran = new List<string>();
        private const string Owner = "6f1c2a34-1111-4222-8333-944455566677";
        /// <summary>
        /// Each test instance gets its own package database folder, registered as BPMDBDir in the
        /// constructor.
        /// </summary>
        private readonly string db = MonoHost.TempDir();
        private readonly BlueprintProject bp = new BlueprintProject();
        private readonly BlueprintsMultiConfig plugin = new BlueprintsMultiConfig();

        // A package of the Acme project whose own PACKAGE command runs from its Extensions/ DLL and
        // whose canned commands (INSERT_PROJECT of the config_command type, UNDO) run from BASMExtension.
        public MultiConfigTests()
        {
            Ran.Clear();
            // InProcessRegistry keeps one registry folder for the whole test process, so each test
            // overwrites BPMDBDir with its own db before StaticInit runs.
            MonoHost.InProcessRegistry("BPMDBDir", db);
            BPMServices.StaticInit();
            // Named Acme.Commands.dll because both command lines below load from that DLL;
            // overwrite is on, since the blueprint may already hold a copy.
            File.Copy(typeof(MultiConfigTests).Assembly.Location, Path.Combine(bp.Dir, "Extensions", "Acme.Commands.dll"), true);
            // Fields are separated by semicolons; the PACKAGE line takes its parameters from
            // Acme_Params.xml and names PackageExtension in Acme.Commands.dll as its handler.
            bp.Commands(";BUILDIT;Acme.Commands.Build;Acme.Commands.dll", "PACKAGE;{Acme_Params.xml}PACKAGE;Blueprints.Tests.PackageExtension;Acme.Commands.dll");
        }

        /// <summary>
        /// Swaps the config type in Config.xml, builds the package and installs it through the
        /// update stub; passing "CONFIGURE" leaves the file as it was.
        /// </summary>
        private void Install(string configType)
        {
            bp.Write("Properties/Config.xml", File.ReadAllText(Path.Combine(bp.Dir, "Properties", "Config.xml"))
                .Replace("type=\"CONFIGURE\"", "type=\"" + configType + "\""));
            bp.Run();
            BPMTestStub.testBPMUpdate(bp.Package);
        }

        /// <summary>
        /// Reads the installed params file on each get, so the value reflects the latest install;
        /// tests take the undo GUID from it.
        /// </summary>
        private BASMParams Params
        {
            get { return new BASMParamsLib(File.ReadAllText(BPMServices.ContentFilePathname("Acme_Params.xml", new Guid(Owner)))).BPParams; }
        }

        /// <summary>
        /// A fresh temp solution holding one empty App project; Single() throws unless the DTE
        /// finds exactly that one project.
        /// </summary>
        private Project App()
        {
            string sln = MonoHost.TempDir();
            Directory.CreateDirectory(Path.Combine(sln, "App"));
            File.WriteAllText(Path.Combine(sln, "App", "App.csproj"), "<Project />");
            return new DTE(sln).Solution.Projects.Single();
        }

        // Runs CONFIGURE on the project, (un)checking the one item in the dialog; returns whether
        // the dialog showed it checked.
        private bool Configure(Project app, bool check)
        {
            bool shown = false;
            // The answer runs on the dialog's UI thread and casts the first open form to
            // MultiSelectUX, so any other dialog shown first would make it throw; clicking the
            // accept button closes the dialog and lets execute return.
            MonoHost.ClosingDialogs(() => plugin.execute("CONFIGURE", new BPMContextBase(app.DTE, app, new UIService())), answer: form =>
            {
                var list = ((MultiSelectUX)form).checkedList;
                // Read before the check is changed, so the result reports the state the dialog
                // opened with.
                shown = list.GetItemChecked(0);
                list.SetItemChecked(0, check);
                ((Button)form.AcceptButton).PerformClick();
            });
            return shown;
        }

        [Fact]
        public void ConfigureInsertsTheBlueprintsProjectAndUncheckingRemovesIt()
        {
            Install("CONFIGURE");
            Project app = App();
            // The first run shows Acme unchecked; checking it inserts the Acme project beside App.
            Assert.False(Configure(app, true));
            Project acme = app.DTE.Solution.Projects.Single(p => p.Name == "Acme");
            Assert.Equal(Path.Combine(app.DTE.Solution.FullName, "Acme", "Acme.csproj"), acme.FullName);
            Assert.Equal(Owner, acme.Globals["BPM2PackageID"]);
            string configure = new BPMCommandTypeLookup("CONFIGURE").Cast<BPMCommandTypeLookup>().Single().Key.ToString();
            // The stored item pairs the CONFIGURE command type's key with the undo GUID from the
            // installed params.
            Assert.Contains("config=\"" + configure + "\" undo=\"" + Params.undo_guid.value + "\"", BPMServices.GetXMLString(new Guid("A73EFE51-4B93-45a8-96D3-DF3D88A5A2A9"), "MultiConfig", app));

            // The info string is the params file, Owner twice, then three empty fields, all
            // separated by '|'.
            var menu = (IPIMenuList)new BPMPluginPackageInfo("Acme_Params.xml|" + Owner + "|" + Owner + "|||").PIObjectRequest(IPackageInfoRequestType.MenuList);
            Assert.Equal(new[] { "Workflow...", "Feedback...", "Build it" },
                menu.GetMenuList(new MenuListArgs(dteType.DTEobj_PROJECT_ITEM, acme, app.DTE, acme.FullName)).Select(m => m.MenuText));

            // Leaving an already checked item checked adds nothing, so the solution keeps two
            // projects.
            Assert.True(Configure(app, true));
            Assert.Equal(2, app.DTE.Solution.Projects.Count());

            // Unchecking removes Acme, leaving App alone; the next run then opens with it
            // unchecked.
            Assert.True(Configure(app, false));
            Assert.Equal(new[] { app.FullName }, app.DTE.Solution.Projects.Select(p => p.FullName));
            Assert.False(Configure(app, false));
        }

        [Fact]
        public void AMalformedUndoGuidIsSkipped()
        {
            Install("CONFIGURE");
            Project app = App();
            string configure = new BPMCommandTypeLookup("CONFIGURE").Cast<BPMCommandTypeLookup>().Single().Key.ToString();
            // Stores a CONFIGURE item whose undo attribute cannot parse as a GUID.
            BPMServices.SetXMLString(new Guid("A73EFE51-4B93-45a8-96D3-DF3D88A5A2A9"), "MultiConfig", app,
                "<BPMMulti><item config=\"" + configure + "\" undo=\"not-a-guid\" /></BPMMulti>");
            // The item still shows checked; unchecking must drop it from the XML without throwing.
            Assert.True(Configure(app, false));
            Assert.DoesNotContain("<item", BPMServices.GetXMLString(new Guid("A73EFE51-4B93-45a8-96D3-DF3D88A5A2A9"), "MultiConfig", app));
        }

        [Fact]
        public void FactoryConfigCreatesASolutionAndRunsThePickedBlueprintsOnIt()
        {
            Install("Microsoft.Blueprints.Factory.config");
            // A DTE with no solution folder, so the factory config must create the solution
            // itself.
            var dte = new DTE(null);
            string overview = null;
            MonoHost.ClosingDialogs(() => plugin.execute("Microsoft.Blueprints.Factory.config", new BPMContextBase(dte, dte.Solution, new UIService())), answer: form =>
            {
                var explorer = (BlueprintsExplorerUX)form;
                // Single() requires the explorer to list exactly the one installed package.
                overview = explorer.masterList.Single().overviewFile;
                explorer.checkedList.SetItemChecked(0, true);
                ((Button)form.AcceptButton).PerformClick();
            });
            Assert.Equal(BPMServices.ContentFilePathname("Acme.workflow.mht", new Guid(Owner)), overview);
            // After accepting, the new solution is open and saved, and Acme is inserted tagged
            // with Owner.
            Assert.True(dte.Solution.IsOpen && dte.Solution.Saved);
            Assert.Equal(Owner, dte.Solution.Projects.Single(p => p.Name == "Acme").Globals["BPM2PackageID"]);
        }

        [Fact]
        public void UpdateInstallsWhatTheInstalledFeedsEnclose()
        {
            string feed = Path.Combine(MonoHost.TempDir(), "feed.xml");
            // The installed config now carries the local feed file's URL.
            bp.Write("Properties/Config.xml", File.ReadAllText(Path.Combine(bp.Dir, "Properties", "Config.xml")).Replace("http://acme.example/rss", new Uri(feed).AbsoluteUri));
            bp.Run();
            BPMTestStub.testBPMUpdate(bp.Package);
            bp.Write("content/readme.txt", "readme v2");
            bp.Run();
            // Written after the second build, so the feed encloses the zip holding readme v2;
            // UPDATE must follow the installed feed to reinstall it.
            File.WriteAllText(feed, "<rss><channel><item><enclosure url=\"" + new Uri(Path.Combine(bp.Dir, "Acme-RSS.zip")).AbsoluteUri + "\" /></item></channel></rss>");

            Project app = App();
            plugin.execute("UPDATE", new BPMContextBase(app.DTE, app, new UIService()));

            Assert.Equal("readme v2", File.ReadAllText(BPMServices.ContentFilePathname("readme.txt", new Guid(Owner))));
        }

        [Fact]
        public void TheBaseAnswersACommandItHasNothingFor()
        {
            Project app = App();
            // MANAGE has no handler, so the base shows one message box, whose text ClosingDialogs
            // returns.
            Assert.Equal(new[] { "Unknown command in BlueprintsCoreExtension: MANAGE" },
                MonoHost.ClosingDialogs(() => plugin.execute("MANAGE", new BPMContextBase(app.DTE, app, new UIService()))));
        }

        [Fact]
        public void BPMActionRunsAHostInItsPackageAndNothingForAnUnknownGuid()
        {
            Install("CONFIGURE");
            Project app = App();
            // A random GUID matches no command type, so BPMAction returns false and nothing runs.
            Assert.False(BPMServices.BPMAction(new BPMActionArgs(Guid.NewGuid(), app, null)));
            Assert.Empty(Ran);

            // The PACKAGE type's key runs PackageExtension once, with the app project as target.
            Assert.True(BPMServices.BPMAction(new BPMActionArgs(new BPMCommandTypeLookup("PACKAGE").Cast<BPMCommandTypeLookup>().Single().Key, app, null)));
            Assert.Equal(new[] { "PACKAGE on " + app.FullName }, Ran);
        }
    }
}
