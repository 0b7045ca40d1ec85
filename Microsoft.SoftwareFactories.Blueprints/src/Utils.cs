/*
 * Static helpers over the Visual Studio automation model: top-level lookups of a project, a
 * project item or the App.config path, each returning the first match or null/empty, plus casts of
 * the DTE and a project's Object to other interfaces.
 */
using System;
using EnvDTE;
using VSLangProj;
using System.IO;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Microsoft.SoftwareFactories.Blueprints
{
    class Utils
    {
        public static Project FindProjectByPath(Solution sln, string projectPath)
        {
            foreach (Project proj in sln.Projects)
            {
                // Compares against the project's Name, ignoring case, so a path matches only if it
                // equals the name.
                if (proj.Name.Equals(projectPath, StringComparison.InvariantCultureIgnoreCase))
                    return proj;
            }
            return null;
        }

        public static ProjectItem FindProjectItem(Project proj, string projectItem)
        {
            foreach (ProjectItem item in proj.ProjectItems)
            {
                // Exact, case-sensitive match, unlike the project lookup.
                if (item.Name == projectItem) return item;
            }
            return null;
        }

        public static string GetAppConfigFilename(Project proj)
        {
            foreach (ProjectItem item in proj.ProjectItems)
            {
                // Only each item's first file name is checked.
                FileInfo info = new FileInfo(item.FileNames[0]);
                if (info.Name.Equals("App.config", StringComparison.InvariantCultureIgnoreCase))
                {
                    return info.FullName;
                }
            }
            return string.Empty;
        }

        public static IServiceProvider GetServiceProvider(DTE dte)
        {
            return (IServiceProvider)dte;
        }

        public static VSProject ProjectToVSProject(Project proj)
        {
            // A direct cast, so it throws InvalidCastException if the Object is not a VSProject.
            return (VSProject)proj.Object;
        }
    }
}
