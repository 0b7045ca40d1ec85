/*
 * Each test gets a fresh blueprint project and a temporary database folder, which BPMDBDir points
 * at. It then runs the assembly either through the BUILD command of BASMFactoryPlugin, loaded from
 * the Plugins folder, or by building a BASMForm and firing formShown directly. Results are checked
 * in the log text, taken from dialogs captured by MonoHost.ClosingDialogs or from the form's first
 * control. They are also checked in files written under the project folder and the database, and
 * in the solution globals.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BASM;
using EnvDTE;
using Microsoft.SoftwareFactories.Blueprints;
using Microsoft.VisualStudio.Shell;
using Xunit;

namespace Blueprints.Tests
{
    public class BASMTests
    {
        /// <summary>
        /// Expected both in the install line of the log and as the folder under db that receives a
        /// copy of Acme_Params.xml.
        /// </summary>
        private const string Owner = "6f1c2a34-1111-4222-8333-944455566677";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own empty database
        /// folder; the skipped-install theory asserts it still has no subfolders.
        /// </summary>
        private readonly string db = MonoHost.TempDir();
        private readonly BlueprintProject bp = new BlueprintProject();

        public BASMTests()
        {
            MonoHost.InProcessRegistry("BPMDBDir", db);
            BPMServices.StaticInit();
            bp.Write("Acme.csproj", "<Project />");
            Directory.CreateDirectory(Path.Combine(bp.Dir, "config"));
            Directory.CreateDirectory(Path.Combine(bp.Dir, "code", "samples"));
            bp.Write("code/samples/Hello.cs", "class Hello { }");
            bp.Write("content/workflow/Overview.mht", "MIME-Version: 1.0\r\nContent-Type: text/html\r\n\r\n<html><body>Acme</body></html>\r\n");
            // The item text is XML-escaped twice, so after parsing it reads "Read &amp; build;
            // then ship"; the expected outputs show it decoded once more to "&" and its ";" turned
            // into " - ", giving "Read & build -  then ship" with two spaces.
            bp.Write("content/workflow/project.workflow.xml", "<BPMWorkflow><Activity item=\"Overview\" />" +
                "<Activity item=\"Read &amp;amp; build; then ship\" details=\"http://acme.example/docs\" /><Activity item=\"Relax\" /></BPMWorkflow>");
        }

        /// <summary>
        /// Calls formShown by hand instead of showing the form, and callers read the log straight
        /// afterwards, so they rely on the run having finished when it returns.
        /// </summary>
        private BASMForm Form(BPMContextBase context, bool buildWeb, bool autoInstall)
        {
            var form = new BASMForm(context, "Acme", AppDomain.CurrentDomain.BaseDirectory, bp.Dir, "", buildWeb, autoInstall);
            form.formShown(form, EventArgs.Empty);
            return form;
        }

        private BPMContextBase Context(out DTE dte)
        {
            dte = new DTE(bp.Dir);
            return new BPMContextBase(dte, new Project(dte.Solution, Path.Combine(bp.Dir, "Acme.csproj"), null), new UIService());
        }

        [Fact]
        public void BuildAssemblesPublishesAndInstallsTheBlueprint()
        {
            // buildWebsite is true here, which is why WEB/html/STEPS.html is expected below, while
            // the theory at the end expects no WEB folder.
            bp.Write("config/Config.xml", "<Configuration><project name=\"Acme\" /><buildWebsite value=\"true\" /></Configuration>");
            DTE dte;
            BPMContextBase context = Context(out dte);
            // Set here so the assertion after the build can show that the command resets it to an
            // empty string.
            dte.Solution.Globals["BPMPredefinedProjectName"] = "Acme";
            var plugin = (BPMExtensionBase)Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins", "BASMFactoryPlugin.dll"))
                .CreateInstance("BASMFactoryPlugin.CommandClass");

            // Single fails unless exactly one captured dialog text contains "Complete".
            string log = MonoHost.ClosingDialogs(() => plugin.execute("BUILD", context), t => t.Contains("Complete")).Single();

            Assert.Contains("***** Blueprint Assembly Complete *****", log);
            Assert.Contains("Installed package " + Owner, log);
            Assert.Equal(bp.Read("Acme_Params.xml"), File.ReadAllText(Path.Combine(db, Owner, "Acme_Params.xml")));
            Assert.Contains("<a href=\"http://acme.example/docs\">Read & build -  then ship</a>", File.ReadAllText(Path.Combine(bp.Dir, "WEB", "html", "STEPS.html")));
            Assert.Equal(File.ReadAllText(Path.Combine(bp.Dir, "content", "workflow", "Overview.mht")), bp.Read("Acme.workflow.mht"));
            Assert.Equal("", dte.Solution.Globals["BPMPredefinedProjectName"]);

            Assert.Equal(new[] { "Unknown command in BASMFactoryPlugin: NOPE" }, MonoHost.ClosingDialogs(() => plugin.execute("NOPE", context)));
        }

        [Fact]
        public void WorkflowLinesAreDecodedAndDetailsFollowTwoSemicolons()
        {
            Form(null, false, false);
            // The Overview activity gives no line of its own; the first line names
            // project.workflow.mht, and an activity with details is written as item;;details.
            Assert.Equal("project.workflow.mht\r\nRead & build -  then ship;;http://acme.example/docs\r\nRelax\r\n".Replace("\r\n", Environment.NewLine),
                File.ReadAllText(Path.Combine(bp.Dir, "content", "workflow", "project.workflow.txt")));
        }

        [Fact]
        public void AMissingOverviewStopsBeforeThePackageIsBuilt()
        {
            File.Delete(Path.Combine(bp.Dir, "content", "workflow", "Overview.mht"));
            DTE dte;
            string log = Form(Context(out dte), true, true).Controls[0].Text;
            Assert.Contains("**** ERROR: Overview.MHT missing ****", log);
            Assert.Contains("***** Blueprint Assembly Complete - WITH ERRORS *****", log);
            Assert.False(Directory.Exists(Path.Combine(bp.Dir, "Acme_package")));
        }

        [Theory]
        [InlineData(true, false)]  // auto install off
        [InlineData(false, true)]  // no host context
        public void TheInstallIsSkippedWithoutAutoInstallOrContext(bool withContext, bool autoInstall)
        {
            DTE dte;
            string log = Form(withContext ? Context(out dte) : null, false, autoInstall).Controls[0].Text;
            Assert.Contains("***** Blueprint Assembly Complete *****", log);
            Assert.True(File.Exists(Path.Combine(bp.Dir, "Acme-RSS.zip")));
            Assert.DoesNotContain("Auto Installation", log);
            // No subfolder in the database means no package was installed.
            Assert.Empty(Directory.GetDirectories(db));
            Assert.False(Directory.Exists(Path.Combine(bp.Dir, "WEB")));
        }
    }
}
