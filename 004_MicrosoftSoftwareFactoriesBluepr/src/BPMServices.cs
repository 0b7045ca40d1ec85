using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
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
    }
}
