// Stand-in for the IDE that hosts this program (EnvDTE, VSLangProj, the shell and interop types):
// only the members the project calls. A solution is a folder; a project is a .csproj file in it
// and a project's folders are projects whose parent item is that project; Globals persist in a
// file beside the solution folder or project file, so a value set in one run is read in the next.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace EnvDTE
{
    public class DTE : Microsoft.VisualStudio.OLE.Interop.IServiceProvider
    {
        /// <summary>The IDE with the solution in that folder open; with null, no solution is open.</summary>
        public DTE(string solutionFolder)
        {
            Solution = new Solution(this, solutionFolder == null ? null : Path.GetFullPath(solutionFolder), true);
        }

        public Solution Solution { get; private set; }

        /// <summary>File.NewProject opens a new solution, not saved yet, in a new folder.</summary>
        public void ExecuteCommand(string commandName, string commandArgs)
        {
            if (commandName != "File.NewProject")
                return;
            string folder = Path.Combine(Path.GetTempPath(), "Solution-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Solution.Open(folder, false);
        }

        public object QueryService(Type serviceType)
        {
            return serviceType == typeof(Microsoft.VisualStudio.Shell.Interop.SVsSolution) ? Solution : null;
        }
    }

    public class Solution : Microsoft.VisualStudio.Shell.Interop.IVsSolution
    {
        public Solution(DTE dte, string folder, bool saved)
        {
            DTE = dte;
            Open(folder, saved);
        }

        /// <summary>Like the IDE's, one Solution object stands for whichever solution is open.</summary>
        internal void Open(string folder, bool saved)
        {
            FullName = folder;
            Saved = saved;
            Globals = new Globals(folder + ".globals");
        }

        public DTE DTE { get; private set; }
        public bool IsOpen { get { return FullName != null; } }
        public bool Saved { get; private set; }
        public string FullName { get; private set; }
        public string FileName { get { return FullName; } }
        public Globals Globals { get; private set; }

        public IEnumerable<Project> Projects
        {
            get
            {
                return Directory.GetFiles(FullName, "*.csproj", SearchOption.AllDirectories)
                    .OrderBy(f => f, StringComparer.Ordinal).Select(f => new Project(this, f, null));
            }
        }

        /// <summary>The stand-in keeps a solution in its folder: saving only marks it saved.</summary>
        public void SaveAs(string fileName)
        {
            Saved = true;
        }

        /// <summary>Unfolds the template zip into the destination folder, which makes it a project of the solution.</summary>
        public Project AddFromTemplate(string fileName, string destination, string projectName, bool exclusive)
        {
            System.IO.Compression.ZipFile.ExtractToDirectory(fileName, destination);
            return new Project(this, Directory.GetFiles(destination, "*.csproj").First(), null);
        }

        /// <summary>A project belongs to the solution by its folder: removing it deletes that folder.</summary>
        public void Remove(Project project)
        {
            Directory.Delete(Path.GetDirectoryName(project.FullName), true);
        }

        public int GetProjectOfUniqueName(string uniqueName, out Microsoft.VisualStudio.Shell.Interop.IVsHierarchy hierarchy)
        {
            hierarchy = Projects.FirstOrDefault(p => p.UniqueName == uniqueName || p.FullName == uniqueName);
            return hierarchy == null ? 1 : 0;
        }

        internal string Relative(string path)
        {
            return path.Substring(FullName.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '\\');
        }
    }

    public interface ProjectItem
    {
        string Name { get; }
        string[] FileNames { get; }
        Window Open(string viewKind);
    }

    /// <summary>An editor window: the stand-in has no editor and only keeps what is asked of it.</summary>
    public class Window
    {
        public bool Visible { get; set; }
    }

    public static class Constants
    {
        public const string vsViewKindPrimary = "{00000000-0000-0000-0000-000000000000}";
    }

    /// <summary>The items of a project: the files and folders in its folder.</summary>
    public class ProjectItems : IEnumerable<ProjectItem>
    {
        private readonly Func<IEnumerable<ProjectItem>> items;

        internal ProjectItems(Func<IEnumerable<ProjectItem>> items)
        {
            this.items = items;
        }

        /// <summary>A file in the project's folder is one of its items already.</summary>
        public ProjectItem AddFromFile(string fileName)
        {
            return new FileItem(Path.GetFullPath(fileName));
        }

        public IEnumerator<ProjectItem> GetEnumerator() { return items().GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A project property: the element of that name in the project file.</summary>
    public class Property
    {
        private readonly string file;
        private readonly string name;

        internal Property(string file, string name)
        {
            this.file = file;
            this.name = name;
        }

        public object Value
        {
            get
            {
                XElement e = XDocument.Load(file).Descendants().FirstOrDefault(x => x.Name.LocalName == name);
                return e == null ? null : e.Value;
            }
            set
            {
                XDocument doc = XDocument.Load(file);
                XNamespace ns = doc.Root.Name.Namespace;
                XElement e = doc.Descendants().FirstOrDefault(x => x.Name.LocalName == name);
                if (e == null)
                {
                    XElement group = doc.Root.Element(ns + "PropertyGroup");
                    if (group == null)
                        doc.Root.AddFirst(group = new XElement(ns + "PropertyGroup"));
                    group.Add(e = new XElement(ns + name));
                }
                e.Value = Convert.ToString(value);
                doc.Save(file);
            }
        }
    }

    public class Properties
    {
        private readonly string file;

        internal Properties(string file)
        {
            this.file = file;
        }

        public Property Item(object index)
        {
            return new Property(file, (string)index);
        }
    }

    /// <summary>A file of a project.</summary>
    public class FileItem : ProjectItem
    {
        public FileItem(string path)
        {
            FileNames = new[] { path };
        }

        public string Name { get { return Path.GetFileName(FileNames[0]); } }
        public string[] FileNames { get; private set; }

        public Window Open(string viewKind)
        {
            return new Window();
        }
    }

    /// <summary>A .csproj file, or a folder of one when parent is set.</summary>
    public class Project : ProjectItem, Microsoft.VisualStudio.Shell.Interop.IVsHierarchy
    {
        public const string CSharpKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
        public const string FolderKind = "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}";
        private readonly Solution solution;

        public Project(Solution solution, string path, Project parent)
        {
            this.solution = solution;
            FullName = Path.GetFullPath(path);
            ParentProjectItem = parent;
            Globals = new Globals(FullName + ".globals");
        }

        public DTE DTE { get { return solution.DTE; } }
        public string FullName { get; private set; }
        public string FileName { get { return FullName; } }
        public string Name { get { return Path.GetFileNameWithoutExtension(FullName); } }
        public Properties Properties { get { return new Properties(FullName); } }
        public string UniqueName { get { return solution.Relative(FullName); } }
        public string[] FileNames { get { return new[] { FullName }; } }
        public ProjectItem ParentProjectItem { get; private set; }
        public Globals Globals { get; private set; }
        public object Object { get { return new VSLangProj.VSProject(); } }

        private string Folder { get { return ParentProjectItem == null ? Path.GetDirectoryName(FullName) : FullName; } }

        /// <summary>A folder's kind, else the first of the file's ProjectTypeGuids, else a C# project.</summary>
        public string Kind
        {
            get
            {
                if (ParentProjectItem != null)
                    return FolderKind;
                string types = Element("ProjectTypeGuids");
                return string.IsNullOrEmpty(types) ? CSharpKind : types.Split(';')[0];
            }
        }

        public ProjectItems ProjectItems { get { return new ProjectItems(Items); } }

        public Window Open(string viewKind)
        {
            return new Window();
        }

        private IEnumerable<ProjectItem> Items()
        {
            foreach (string dir in Directory.GetDirectories(Folder).OrderBy(d => d, StringComparer.Ordinal))
                if (Path.GetFileName(dir) != "bin" && Path.GetFileName(dir) != "obj")
                    yield return new Project(solution, dir, this);
            foreach (string file in Directory.GetFiles(Folder).OrderBy(f => f, StringComparer.Ordinal))
                if (file != FullName && !file.EndsWith(".globals"))
                    yield return new FileItem(file);
        }

        public int GetGuidProperty(uint itemid, int propid, out Guid guid)
        {
            guid = new Guid(Element("ProjectGuid"));
            return 0;
        }

        private string Element(string name)
        {
            XElement e = XDocument.Load(FullName).Descendants().FirstOrDefault(x => x.Name.LocalName == name);
            return e == null ? null : e.Value;
        }
    }

    /// <summary>Named values kept in an XML file.</summary>
    public class Globals
    {
        private readonly string file;

        public Globals(string file)
        {
            this.file = file;
        }

        public object this[string name]
        {
            get
            {
                XElement v = Load().Elements("variable").FirstOrDefault(e => (string)e.Attribute("name") == name);
                return v == null ? null : v.Value;
            }
            set
            {
                XElement doc = Load();
                doc.Elements("variable").Where(e => (string)e.Attribute("name") == name).Remove();
                doc.Add(new XElement("variable", new XAttribute("name", name), value));
                doc.Save(file);
            }
        }

        private XElement Load()
        {
            return File.Exists(file) ? XElement.Load(file) : new XElement("globals");
        }
    }
}

namespace VSLangProj
{
    public class VSProject
    {
        /// <summary>Nothing to do: the stand-in reads a project's items from its folder each time.</summary>
        public void Refresh()
        {
        }
    }
}

namespace Microsoft.VisualStudio
{
    public static class VSConstants
    {
        public const uint VSITEMID_ROOT = 0xFFFFFFFE;
    }
}

namespace Microsoft.VisualStudio.OLE.Interop
{
    public interface IServiceProvider
    {
        object QueryService(Type serviceType);
    }
}

namespace Microsoft.VisualStudio.Shell
{
    public class ServiceProvider
    {
        private readonly Microsoft.VisualStudio.OLE.Interop.IServiceProvider provider;

        public ServiceProvider(Microsoft.VisualStudio.OLE.Interop.IServiceProvider provider)
        {
            this.provider = provider;
        }

        public object GetService(Type serviceType)
        {
            return provider.QueryService(serviceType);
        }
    }
}

namespace Microsoft.VisualStudio.Shell.Interop
{
    public interface SVsSolution
    {
    }

    public interface IVsSolution
    {
        int GetProjectOfUniqueName(string uniqueName, out IVsHierarchy hierarchy);
    }

    public interface IVsHierarchy
    {
        int GetGuidProperty(uint itemid, int propid, out Guid guid);
    }

    public enum __VSHPROPID
    {
        VSHPROPID_ProjectIDGuid = -2059,
    }
}
