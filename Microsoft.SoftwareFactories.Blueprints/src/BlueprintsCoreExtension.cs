using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using EnvDTE;
using Microsoft.SoftwareFactories.Blueprints.workflow;

namespace Microsoft.SoftwareFactories.Blueprints
{
    /// <summary>The core's own commands, which core plug-ins such as BlueprintsMultiConfig hand on.</summary>
    public class BlueprintsCoreExtension : BPMExtensionBase
    {
        public override void execute(string command, BPMContextBase context)
        {
            switch (command)
            {
                case "UPDATE":
                    // Each installed package's feeds name where its updates are published.
                    foreach (string feeds in Directory.GetDirectories(BPMServices.DBDir).Select(d => Path.Combine(d, "Feeds.xml")).Where(File.Exists).ToList())
                        foreach (XElement feed in XDocument.Load(feeds).Descendants("feed"))
                            BPMTestStub.testBPMRSSUpdate((string)feed.Attribute("rssURL"));
                    break;
                case "WORKFLOW":
                    ShowWorkflow(context);
                    break;
                default:
                    context.UI.ShowMessage("Unknown command in BlueprintsCoreExtension: " + command);
                    break;
            }
        }

        /// <summary>
        /// Shows the workflow of the target's blueprint (its BPM2PackageID) in the workflow window:
        /// the package's project.workflow.xoml when it has one, else its workflow text. A method of
        /// its own, since the window needs WPF and WindowsFormsIntegration, which Mono lacks.
        /// </summary>
        private static void ShowWorkflow(BPMContextBase context)
        {
            Guid owner = new Guid((string)((Project)context.Target).Globals["BPM2PackageID"]);
            string xoml = BPMServices.ContentFilePathname("project.workflow.xoml", owner);
            string workflow = File.Exists(xoml) ? xoml : BPMServices.ContentFilePathname(Directory.GetFiles(
                Path.GetDirectoryName(xoml), "*.workflow.txt").Select(Path.GetFileName).First(), owner);
            var control = new _WFControl { Dock = DockStyle.Fill };
            var window = new Form { Text = "Workflow", ClientSize = new System.Drawing.Size(800, 600) };
            window.Controls.Add(control);
            control.SetupFromFile2(workflow, null, new PackageResolver(owner), context, null);
            context.UI.ShowDialog(window);
        }

        /// <summary>Finds a workflow's pages in its installed package.</summary>
        private class PackageResolver : _WFControl.I_WFUX_resolver
        {
            private readonly Guid owner;

            public PackageResolver(Guid owner)
            {
                this.owner = owner;
            }

            public string ResolvePathname(string target, _WFControl.SearchType st)
            {
                return BPMServices.ContentFilePathname(target, owner);
            }
        }
    }
}
