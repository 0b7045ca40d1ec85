/*
 * Tests how an installed blueprint's menu entries are filtered for a selection. The constructor
 * points BPMDBDir at a temp database folder, builds a three-project solution and tags App with the
 * package owner. MenuFor writes a params file with the given menus, builds MenuListArgs for a
 * solution, file, project or folder selection, and asks BPMPluginPackageInfo for the menu list.
 * ColourFilter, loaded from this test assembly after it is copied into the package folder, checks
 * that unknown visibility rules reach custom resource filters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BlueprintsMenuTypes;
using EnvDTE;
using Microsoft.SoftwareFactories.Blueprints;
using Xunit;

namespace Blueprints.Tests
{
    // A custom menu rule, as an installed package's resource DLL holds one.
    public class ColourFilter : IMenuFilter
    {
        public bool Visible(BASMParams theParams, MenuListArgs mlArgs, string customArg)
        {
            // customArg starts with the rule text, followed by '|', the params name and further
            // fields; only the blue rule shows.
            return customArg.StartsWith("Colour=blue|Acme_Params.xml|");
        }

        public bool FilterSupported(string filterName)
        {
            // The filter claims every rule starting with Colour=, so Colour=red also reaches
            // Visible and is hidden there.
            return filterName.StartsWith("Colour=");
        }
    }

    public class MenuTests
    {
        /// <summary>
        /// Owner is both the package folder name in the database and the owner field of the package
        /// info. Action is the GUID of both the filter resource and the BUILDIT command.
        /// </summary>
        private const string Owner = "6f1c2a34-1111-4222-8333-944455566677";
        private const string Action = "0b7f7c59-0e53-4a43-9d48-0a4bfa1e34a1";
        private readonly string db = MonoHost.TempDir();
        private readonly DTE dte;

        public MenuTests()
        {
            MonoHost.InProcessRegistry("BPMDBDir", db);
            // Custom filters start enabled; one test turns them off again.
            MonoHost.InProcessRegistry("DisableCustomMenuFilters", "false");
            BPMServices.StaticInit();
            Directory.CreateDirectory(Path.Combine(db, Owner));

            string sln = MonoHost.TempDir();
            foreach (string dir in new[] { "App/Models", "Lib", "Web" })
                Directory.CreateDirectory(Path.Combine(sln, dir));
            File.WriteAllText(Path.Combine(sln, "App/App.csproj"), "<Project />");
            File.WriteAllText(Path.Combine(sln, "Lib/Lib.csproj"), "<Project><PropertyGroup><ProjectGuid>{" + Owner + "}</ProjectGuid>" +
                "<ProjectTypeGuids>{C860DE08-A771-4B56-813E-6314EFB598EF};" + Project.CSharpKind + "</ProjectTypeGuids></PropertyGroup></Project>");
            File.WriteAllText(Path.Combine(sln, "Web/Web.csproj"), "<Project />");
            File.WriteAllText(Path.Combine(sln, "App/Program.cs"), "class Program { }");
            File.WriteAllText(Path.Combine(sln, "App/ReadOnly.txt"), "");
            // ReadOnly.txt serves the Writable rule, which must hide an entry on a read-only file.
            File.SetAttributes(Path.Combine(sln, "App/ReadOnly.txt"), FileAttributes.ReadOnly);
            dte = new DTE(sln);
            App.Globals["BPM2PackageID"] = Owner;
        }

        private Project App { get { return dte.Solution.Projects.First(); } }

        private List<IPIMenuItem> MenuFor(string selection, string thisProject, params string[] menus)
        {
            // The params file is rewritten on each call, with one resource and one command, both
            // pointing at Action.
            File.WriteAllText(Path.Combine(db, Owner, "Acme_Params.xml"), "<BASMParams><menus>" + string.Concat(menus) + "</menus>" +
                "<resources><resource id=\"Colours\" guid=\"" + Action + "\" /></resources>" +
                "<commands><command cmd=\"BUILDIT\" guid=\"" + Action + "\" /></commands></BASMParams>");
            string path = Path.Combine(dte.Solution.FullName, selection);
            // A selection of "solution" or a path to an existing file is handled first. Anything
            // else becomes the project whose name the selection starts with, or a folder item
            // below that project.
            Project project = dte.Solution.Projects.FirstOrDefault(p => selection.StartsWith(p.Name));
            var args = selection == "solution" ? new MenuListArgs(dteType.DTEobj_SOLUTION, dte.Solution, dte, dte.Solution.FullName)
                : File.Exists(path) ? new MenuListArgs(dteType.DTEobj_ITEM, new FileItem(path), dte, path)
                : new MenuListArgs(dteType.DTEobj_PROJECT_ITEM, selection == project.Name ? project : new Project(dte.Solution, path, project), dte, path);
            // The package string joins the params name, Owner twice, two empty fields and
            // thisProject with '|'.
            var info = new BPMPluginPackageInfo("Acme_Params.xml|" + Owner + "|" + Owner + "|||" + thisProject);
            // A null result means no entry shows, which is why the test rows compare it with null.
            return ((IPIMenuList)info.PIObjectRequest(IPackageInfoRequestType.MenuList)).GetMenuList(args);
        }

        private static string Menu(string caption, string visibility, string command)
        {
            return "<menu caption=\"" + caption + "\" visibility=\"" + visibility + "\" command=\"" + command + "\" />";
        }

        [Fact]
        public void BPMHostPrintsTheMenuOfAnInstalledBlueprint()
        {
            var bp = new BlueprintProject();
            bp.Run();
            // testBPMUpdate is given the built package; afterwards its params file is read back
            // through ContentFilePathname.
            BPMTestStub.testBPMUpdate(bp.Package);
            var param = new BASMParamsLib(File.ReadAllText(BPMServices.ContentFilePathname("Acme_Params.xml", new Guid(Owner)))).BPParams;

            // BPMHost prints one line per visible entry, as caption, tab, command GUID. Owner
            // equals the entity GUID of BlueprintProject.
            string output = MonoHost.Run("BPMHost.exe", MonoHost.RegistryWith(MonoHost.ExplorerKey, "BPMDBDir", db), "",
                "menu", dte.Solution.FullName, "Acme_Params.xml", Owner, "Web/Web.csproj", @"Web\Web.csproj");

            Assert.Equal("Workflow...\t" + param.workflow_guid.value + "\nFeedback...\t" + param.feedback_guid.value +
                "\nBuild it\t" + param.commands.Single(c => c.cmd == "BUILDIT").guid + "\n", output);
        }

        [Theory]
        [InlineData("", "App", "", true)] // no rules: always shown
        [InlineData("Solution", "solution", "", true)]
        [InlineData("Solution", "App", "", false)]
        [InlineData("Project", "App", "", true)]
        [InlineData(@"BPM.ShowOnProject=app\app.csproj", "App", "", true)]
        [InlineData(@"Project=web\web.csproj", "App", "", false)]
        [InlineData("Project", "solution", "", false)]
        [InlineData("ThisProject", "App", "", true)]
        [InlineData("BPM.ShowOnThisProject", "Lib", "", true)]
        [InlineData("ThisProject", "Web", @"Web\Web.csproj", true)]
        [InlineData("ThisProject", "Web", @"App\App.csproj", false)]
        [InlineData("File=program.cs", "App/Program.cs", "", true)]
        [InlineData("BPM.ShowOnFile=other.cs", "App/Program.cs", "", false)]
        [InlineData("FileType=.CS", "App/Program.cs", "", true)]
        [InlineData("BPM.ShowOnFileEndingWith=.vb", "App/Program.cs", "", false)]
        [InlineData(@"Folder=app\models", "App/Models", "", true)]
        [InlineData(@"BPM.ShowOnFolder=app\models", "App", "", false)]
        [InlineData("FolderEndingWith=models", "App/Models", "", true)]
        [InlineData("BPM.ShowOnFolderEndingWith=views", "App/Models", "", false)]
        [InlineData("Writable", "App/Program.cs", "", true)]
        [InlineData("BPM.ShowOnFileWritable", "App/ReadOnly.txt", "", false)]
        [InlineData("Project,Colour=blue", "App", "", true)]
        [InlineData("Project,Colour=red", "App", "", false)]
        public void BuiltInAndCustomRulesDecideWhetherAnEntryShows(string visibility, string selection, string thisProject, bool shown)
        {
            // Rules match case-insensitively and may carry a BPM.ShowOn prefix. A comma-separated
            // list such as Project,Colour=blue shows the entry only when every part passes.
            File.Copy(typeof(ColourFilter).Assembly.Location, Path.Combine(db, Owner, "Acme.Filters.dll"));
            File.WriteAllText(Path.Combine(db, Owner, "Resources.xml"), "<BPMResourcesXml><resource guid=\"" + Action +
                "\" host=\"Acme.Filters.dll\" class=\"Blueprints.Tests.ColourFilter\" type=\"Colours\" /></BPMResourcesXml>");

            var menu = MenuFor(selection, thisProject, Menu("Go", visibility, Action));

            // A hidden entry leaves no list at all, so the expected value is null rather than an
            // empty array.
            Assert.Equal(shown ? new[] { "Go" } : null, menu == null ? null : menu.Select(m => m.MenuText).ToArray());
        }

        [Fact]
        public void AnUnknownRuleHidesTheEntryWhenCustomFiltersAreDisabled()
        {
            // With custom filters disabled, the unknown Colour rule hides the entry.
            MonoHost.InProcessRegistry("DisableCustomMenuFilters", "true");
            Assert.Null(MenuFor("App", "", Menu("Go", "Colour=blue", Action)));
        }

        [Fact]
        public void ACommandNameIsLookedUpAndAnUnknownOneDropsTheMenu()
        {
            // A command name in a menu is turned into its GUID from the params commands.
            Assert.Equal(new Guid(Action), MenuFor("App", "", Menu("Build", "Project", "BUILDIT")).Single().MenuAction);

            List<IPIMenuItem> menu = new List<IPIMenuItem>();
            // One unknown command shows this message and drops the whole list, the valid entry
            // included.
            Assert.Equal(new[] { "Unable to find command: NOPE" },
                MonoHost.ClosingDialogs(() => menu = MenuFor("App", "", Menu("Build", "Project", "BUILDIT"), Menu("Nope", "Project", "NOPE"))));
            Assert.Null(menu);
        }
    }
}
