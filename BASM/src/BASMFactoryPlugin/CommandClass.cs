/*
 * Handles the BUILD and BUILDWITHBASM commands for a Blueprints project. It finds the install
 * folder from this assembly's location and the project folder from the context's target, reads
 * build settings from config\Config.xml, and runs the assembly in a modal BASMForm. Any other
 * command shows an error message.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

using Microsoft.SoftwareFactories.Blueprints;

using EnvDTE;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Configuration;
using BASM;

namespace BASMFactoryPlugin
{
	public class CommandClass : BPMExtensionBase
	{
        private string startupDir;
        private string sourceDir;
        private string destDir;
        /// <summary>
        /// These defaults hold only until a config sets them, and they are never reset on the same
        /// instance, so a later run whose config lacks an element keeps the earlier value.
        /// </summary>
        private bool buildWeb = false;
        private bool autoInstall = true;


		public override void execute(String command, BPMContextBase context)
		{
			switch (command)
			{
				case "BUILD":
				case "BUILDWITHBASM":
                    // Get the directory and filename of this dll.
                    string pathName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);

                    // Get the directory path on the local filesystem where these dlls were installed
                    startupDir = Path.GetDirectoryName(pathName);

				    // Open the config xml file that in the current project where
				    Project project = context.Target as Project;

                    // Project output is produced relative to the project file's own folder, and
                    // the destination is left empty.
                    sourceDir = Path.GetDirectoryName(project.FullName);
                    destDir = string.Empty;

                    XmlSerializer serializer = new XmlSerializer(typeof(EVVADEX.config.Configuration));
                    EVVADEX.config.Configuration cf;
                    using (XmlReader reader = new XmlTextReader(Path.Combine(sourceDir,  @"config\Config.xml")) { XmlResolver = null })
                        cf = (EVVADEX.config.Configuration)serializer.Deserialize(reader);

                    // The two checks differ: website building needs "true" in any case, while
                    // auto-install stays on unless the value is "false".
                    if(cf.buildWebsite != null) buildWeb = cf.buildWebsite.value.ToLower() == "true";
                    if(cf.autoInstall != null) autoInstall = (cf.autoInstall.value.ToLower() != "false");

                    BASMForm frm = new BASMForm(context, cf.project.name, startupDir, sourceDir, destDir, buildWeb, autoInstall);

                    // Blocks until the dialog closes, so the whole assembly finishes before the
                    // next line runs.
                    context.UI.ShowDialog(frm);

                    context.Solution["BPMPredefinedProjectName", true].Value = "";
                break;

				default:
					context.UI.ShowMessage("Unknown command in BASMFactoryPlugin: " + command);
					break;
			}
		}
	}
}
