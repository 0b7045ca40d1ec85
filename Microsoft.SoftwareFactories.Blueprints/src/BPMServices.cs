using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using EnvDTE;
using Microsoft.Win32;

namespace Microsoft.SoftwareFactories.Blueprints
{
    /// <summary>
    /// The core's services: where installed blueprints live (the folder in BPMDBDir, one folder
    /// per package owner), its registry switches, its log and its resources.
    /// </summary>
    public static class BPMServices
    {
        internal const string ExplorerKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\BlueprintsExplorer";

        private static string dbDir;

        // The core's own resources; installed packages add theirs through Resources.xml.
        private static readonly Dictionary<Guid, object> builtInResources = new Dictionary<Guid, object>
        {
            { new Guid("6C723AFF-D7F7-486c-9F93-E0DF8A21FB14"), new BlueprintsMenuFilters() },
        };

        public static void StaticInit()
        {
            dbDir = Registry.GetValue(ExplorerKey, "BPMDBDir", "") as string;
        }

        internal static string DBDir
        {
            get
            {
                if (dbDir == null)
                    StaticInit();
                if (string.IsNullOrEmpty(dbDir))
                    throw new InvalidOperationException("BPMDBDir registry key not set");
                return dbDir;
            }
        }

        /// <summary>The path of a file in the installed package of that owner.</summary>
        public static string ContentFilePathname(string name, Guid owner)
        {
            return Path.Combine(Path.Combine(DBDir, owner.ToString()), name);
        }

        /// <summary>True when the value of that name under the core's key is "true" or 1.</summary>
        public static bool IsRegKeyTrue(string name)
        {
            string value = Convert.ToString(Registry.GetValue(ExplorerKey, name, null));
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        public static void Log(string text)
        {
            Console.WriteLine(text);
        }

        /// <summary>
        /// A built-in resource, else a new instance of the class that an installed package's
        /// Resources.xml names for that guid, from the DLL in that package's folder; null if none.
        /// </summary>
        public static object BPMGetResource(Guid guid)
        {
            object resource;
            if (builtInResources.TryGetValue(guid, out resource))
                return resource;

            XmlSerializer serializer = new XmlSerializer(typeof(BPMResourcesXml));
            foreach (string package in Directory.GetDirectories(DBDir))
            {
                string resourcesFile = Path.Combine(package, "Resources.xml");
                if (!File.Exists(resourcesFile))
                    continue;
                BPMResourcesXml resources;
                using (StreamReader reader = new StreamReader(resourcesFile))
                    resources = (BPMResourcesXml)serializer.Deserialize(reader);
                foreach (BPMResourcesXmlResource r in resources.resource ?? new BPMResourcesXmlResource[0])
                {
                    if (new Guid(r.guid) == guid)
                        return Assembly.LoadFrom(Path.Combine(package, r.host)).CreateInstance(r.@class);
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the installed command of that guid: creates the class its host DLL (in its package's
        /// folder, else beside the core) holds and calls execute with the command's name, the cmd
        /// after its "{...}" prefix, on a context that names the package's owner and params file.
        /// With a BPMEvent, then reports the package's undo command (its params' undo_guid).
        /// False when no installed command has that guid.
        /// </summary>
        public static bool BPMAction(BPMActionArgs args)
        {
            InstalledCommand found = InstalledCommand.All().FirstOrDefault(c => new Guid(c.Command.guid) == args.Guid);
            if (found == null)
            {
                Log("No installed command has the guid " + args.Guid);
                return false;
            }
            string cmd = found.Command.cmd;
            int open = cmd.IndexOf("{"), close = cmd.IndexOf("}");
            string prefix = close - open > 0 ? cmd.Substring(open + 1, close - open - 1) : null;

            string host = Path.Combine(found.Folder, found.Command.host);
            if (!File.Exists(host))
                host = Path.Combine(Path.GetDirectoryName(new Uri(typeof(BPMServices).Assembly.CodeBase).LocalPath), found.Command.host);
            var extension = (BPMExtensionBase)Assembly.LoadFrom(host).CreateInstance(found.Command.@class);
            BPMContextBase context = args.Context;
            if (context == null)
            {
                DTE dte = args.Target is Project ? ((Project)args.Target).DTE : ((Solution)args.Target).DTE;
                context = new BPMContextBase(dte, args.Target, args.UI);
            }
            string paramFile = prefix ?? Directory.GetFiles(found.Folder, "*_Params.xml").Select(Path.GetFileName).FirstOrDefault();
            context.Owner = found.Owner;
            context.ParamFile = paramFile;
            extension.execute(prefix == null ? cmd : cmd.Substring(close + 1), context);

            if (args.BPMEvent != null)
            {
                BASMParams param = new BASMParamsLib(File.ReadAllText(Path.Combine(found.Folder, paramFile))).BPParams;
                args.BPMEvent(new BlueprintsEventArgs { EventType = BPMEventType.UndoConfiguration, GUID = new Guid(param.undo_guid.value) });
            }
            return true;
        }

        /// <summary>A solution is open; it is a real one when it has been saved.</summary>
        public static bool CanExpandInSolution(DTE dte, out bool isRealSolution)
        {
            isRealSolution = dte.Solution.IsOpen && dte.Solution.Saved;
            return dte.Solution.IsOpen;
        }

        /// <summary>Saves a solution that is not saved yet.</summary>
        public static void PrepareSolutionForManagement(DTE dte)
        {
            if (!dte.Solution.Saved)
                dte.Solution.SaveAs(Path.Combine(dte.Solution.FullName, Path.GetFileName(dte.Solution.FullName) + ".sln"));
        }

        /// <summary>The string kept in the target's (a project's or solution's) Globals under owner and tag.</summary>
        public static string GetXMLString(Guid owner, string tag, object target)
        {
            return GlobalsOf(target)[owner.ToString("N") + tag] as string;
        }

        public static void SetXMLString(Guid owner, string tag, object target, string value)
        {
            GlobalsOf(target)[owner.ToString("N") + tag] = value;
        }

        private static Globals GlobalsOf(object target)
        {
            return target is Project ? ((Project)target).Globals : ((Solution)target).Globals;
        }
    }
}
