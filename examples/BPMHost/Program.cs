// Plays the IDE's part: builds the IDE stand-in over a solution folder and calls a plug-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BlueprintsMenuTypes;
using EnvDTE;
using Microsoft.SoftwareFactories.Blueprints;
using Microsoft.VisualStudio.Shell;

namespace BPMHost
{
    class Program
    {
        static int Main(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "menu":
                    // menu <solution folder> <params file> <owner guid> <selection> [this project]
                    Menu(new DTE(args[1]), args[2], args[3], args[4], args.Length > 5 ? args[5] : "");
                    return 0;
                case "build":
                    // build <project file>: BASM's BUILD command on the blueprint project
                    Plugin("BASMFactoryPlugin", "BASMFactoryPlugin.CommandClass").execute("BUILD", ContextFor(args[1]));
                    return 0;
                case "init":
                    // init <solution folder> <project name> <blueprint name> <blueprint project file>
                    Plugin("BPExtensionLib", "BPExtensionLib.ExtensionClass").execute("INIT", Unfolded(args[1], args[2], args[3], args[4]));
                    return 0;
                case "config":
                    // config <command type> <solution folder, none open when it does not exist> [target project]
                    var dte = new DTE(Directory.Exists(args[2]) ? args[2] : null);
                    object target = args.Length > 3 ? (object)dte.Solution.Projects.First(p => p.Name == args[3]) : dte.Solution;
                    Plugin("BlueprintsPlugin", "Microsoft.SoftwareFactories.Blueprints.BlueprintsMultiConfig")
                        .execute(args[1], new BPMContextBase(dte, target, new UIService()));
                    return 0;
                case "edit":
                    // edit <blueprint project folder>: BPEdit's workflow editor on the project
                    Edit(Path.GetFullPath(args[1]));
                    return 0;
            }
            Console.WriteLine("usage: BPMHost menu <solution folder> <params file> <owner guid> <solution|path in it> [blueprint's project]");
            Console.WriteLine("       BPMHost build <project file>");
            Console.WriteLine("       BPMHost init <solution folder> <project name> <blueprint name> <blueprint project file>");
            Console.WriteLine("       BPMHost config <command type> <solution folder> [target project]");
            Console.WriteLine("       BPMHost edit <blueprint project folder>");
            return 1;
        }

        /// <summary>A plug-in class, loaded from Plugins/ as the IDE loads it.</summary>
        static BPMExtensionBase Plugin(string assembly, string className)
        {
            string dll = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins", assembly + ".dll");
            return (BPMExtensionBase)Assembly.LoadFrom(dll).CreateInstance(className);
        }

        /// <summary>The IDE stand-in over the project's folder, with that project as the target.</summary>
        static BPMContextBase ContextFor(string projectFile)
        {
            var dte = new DTE(Path.GetDirectoryName(Path.GetFullPath(projectFile)));
            return new BPMContextBase(dte, new Project(dte.Solution, projectFile, null), new UIService());
        }

        /// <summary>
        /// A solution as the factory that unfolded a blueprint's extension project leaves it: the
        /// solution values name the project and the blueprint, and the project is the target.
        /// </summary>
        static BPMContextBase Unfolded(string solutionFolder, string projectName, string blueprintName, string blueprintProject)
        {
            var dte = new DTE(solutionFolder);
            var context = new BPMContextBase(dte, dte.Solution.Projects.First(p => p.Name == projectName), new UIService());
            context.Solution["BPMPredefinedProjectName", true].Value = projectName;
            context.Solution["BPFactoryBlueprintName", true].Value = blueprintName;
            context.Solution["BPFactoryBlueprintFullName", true].Value = Path.GetFullPath(blueprintProject);
            return context;
        }

        /// <summary>
        /// Opens the workflow editor on the project's Properties/Config.xml and its
        /// content/workflow/project.workflow.xml, with the folder's project as the target.
        /// </summary>
        static void Edit(string folder)
        {
            var editor = new BPEdit.BPEditUX2("", Path.GetFileName(folder), Path.Combine(folder, "Properties", "Config.xml"),
                ContextFor(Directory.GetFiles(folder, "*.csproj").First()), folder);
            editor.ShowDialog();
            Console.WriteLine(editor.OKClicked ? "OK" : "Cancel");
        }

        /// <summary>
        /// Prints the blueprint's menu for the selection: the solution, a project (.csproj), a
        /// project's folder or a file, given by its path in the solution folder.
        /// </summary>
        static void Menu(DTE dte, string paramFile, string owner, string selection, string thisProject)
        {
            string path = Path.GetFullPath(Path.Combine(dte.Solution.FullName, selection));
            object selected = dte.Solution;
            dteType type = dteType.DTEobj_SOLUTION;
            if (selection != "solution")
            {
                Project project = dte.Solution.Projects
                    .Where(p => path.StartsWith(Path.GetDirectoryName(p.FullName) + Path.DirectorySeparatorChar) || path == p.FullName)
                    .OrderByDescending(p => p.FullName.Length).First();
                type = File.Exists(path) && path != project.FullName ? dteType.DTEobj_ITEM : dteType.DTEobj_PROJECT_ITEM;
                if (type == dteType.DTEobj_ITEM)
                    selected = new FileItem(path);
                else
                    selected = path == project.FullName ? project : new Project(dte.Solution, path, project);
            }

            // params file | owner | package id | | | the blueprint's project, as the filters read it
            var info = new BPMPluginPackageInfo(paramFile + "|" + owner + "|" + owner + "|||" + thisProject);
            var menu = (IPIMenuList)info.PIObjectRequest(IPackageInfoRequestType.MenuList);
            List<IPIMenuItem> items = menu.GetMenuList(new MenuListArgs(type, selected, dte, path));
            if (items == null)
                Console.WriteLine("(no menu)");
            else
                foreach (IPIMenuItem item in items)
                    Console.WriteLine(item.MenuText + "\t" + item.MenuAction);
        }
    }
}
