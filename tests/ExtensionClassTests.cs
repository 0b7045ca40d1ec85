/*
 * Runs ExtensionClass.execute on a solution folder holding a blueprint project and an extension
 * project, through a DTE and a BPMContextBase built from that folder. INIT must rename the
 * assembly, add a post-build copy into the blueprint's extensions folder, record the parent config
 * location and replace the placeholder names in both source files. Any other command, or a project
 * name that matches nothing, must leave the files as they were.
 */
using System.IO;
using System.Linq;
using BPExtensionLib;
using EnvDTE;
using Microsoft.SoftwareFactories.Blueprints;
using Microsoft.VisualStudio.Shell;
using Xunit;

namespace Blueprints.Tests
{
    public class ExtensionClassTests
    {
        private readonly string sln = MonoHost.TempDir();
        private readonly BPMContextBase context;

        // A solution as a factory unfolds it: the blueprint's project and its extension project.
        public ExtensionClassTests()
        {
            Directory.CreateDirectory(Path.Combine(sln, "Acme.Blueprint"));
            Directory.CreateDirectory(Path.Combine(sln, "Acme.Ext"));
            File.WriteAllText(Path.Combine(sln, "Acme.Blueprint", "Acme.Blueprint.csproj"), "<Project />");
            File.WriteAllText(Path.Combine(sln, "Acme.Ext", "Acme.Ext.csproj"), "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">" +
                "<PropertyGroup><AssemblyName>Template.ExtensionClass</AssemblyName></PropertyGroup></Project>");
            // INIT replaces YourNameSpace with the project name and YourBlueprintName with the
            // blueprint name, as the assertions below show.
            File.WriteAllText(Path.Combine(sln, "Acme.Ext", "ExtensionClass.cs"), "namespace YourNameSpace { // for YourBlueprintName\n}");
            File.WriteAllText(Path.Combine(sln, "Acme.Ext", "T4Helper.cs"), "namespace YourNameSpace { }");
            var dte = new DTE(sln);
            context = new BPMContextBase(dte, dte.Solution.Projects.Single(p => p.Name == "Acme.Ext"), new UIService());
            // These three solution values tell INIT which project to change and which blueprint it
            // belongs to.
            context.Solution["BPMPredefinedProjectName", true].Value = "Acme.Ext";
            context.Solution["BPFactoryBlueprintName", true].Value = "Acme";
            context.Solution["BPFactoryBlueprintFullName", true].Value = Path.Combine(sln, "Acme.Blueprint", "Acme.Blueprint.csproj");
        }

        private string Read(string name)
        {
            return File.ReadAllText(Path.Combine(sln, "Acme.Ext", name));
        }

        [Fact]
        public void InitSetsUpTheExtensionProject()
        {
            new ExtensionClass().execute("INIT", context);

            var project = (Project)context.Target;
            Assert.Equal("Acme.ExtensionClass", project.Properties.Item("AssemblyName").Value);
            // The copy climbs four levels from TargetDir, then re-enters the solution folder by
            // name with the platform separator, so the expected text is built from sln.
            Assert.Equal(@"copy ""$(TargetDir)Acme.ExtensionClass.dll"" ""$(TargetDir)..\..\..\..\" + Path.DirectorySeparatorChar + Path.GetFileName(sln) +
                Path.DirectorySeparatorChar + @"Acme.Blueprint\extensions"" /y", project.Properties.Item("PostBuildEvent").Value);
            // The stored location is normalised with GetFullPath before it is compared with the
            // blueprint folder.
            Assert.Equal(Path.Combine(sln, "Acme.Blueprint"), Path.GetFullPath(context.Project["LocationOfParentConfig"].Value));
            Assert.Equal("namespace Acme.Ext { // for Acme\n}", Read("ExtensionClass.cs"));
            Assert.Equal("namespace Acme.Ext { }", Read("T4Helper.cs"));
        }

        [Fact]
        public void AnotherCommandOrAMissingProjectChangesNothing()
        {
            string csproj = Read("Acme.Ext.csproj");
            new ExtensionClass().execute("CONFIG", context);
            Assert.Equal(csproj, Read("Acme.Ext.csproj"));
            Assert.Equal("namespace YourNameSpace { }", Read("T4Helper.cs"));
            // CONFIG is not INIT, so nothing is written and no LocationOfParentConfig property is
            // created.
            Assert.Null(context.Project["LocationOfParentConfig"]);

            context.Solution["BPMPredefinedProjectName"].Value = "Acme.Missing";
            // With a name that matches no project, INIT shows this message and leaves the project
            // file unchanged.
            Assert.Equal(new[] { "projectToGenerateExtensionClass == null" }, MonoHost.ClosingDialogs(() => new ExtensionClass().execute("INIT", context)));
            Assert.Equal(csproj, Read("Acme.Ext.csproj"));
        }
    }
}
