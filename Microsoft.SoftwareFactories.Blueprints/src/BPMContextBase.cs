using System;
using System.IO;
using System.Linq;
using System.Windows.Forms.Design;
using System.Xml.Linq;
using EnvDTE;

namespace Microsoft.SoftwareFactories.Blueprints
{
    /// <summary>A plug-in: the IDE calls execute with the command's name and its context.</summary>
    public abstract class BPMExtensionBase
    {
        public abstract void execute(string command, BPMContextBase context);
    }

    /// <summary>What a command runs against: its target, the IDE, its UI and its stored values.</summary>
    public class BPMContextBase
    {
        public BPMContextBase(DTE dte, object target, IUIService ui)
        {
            DTE = dte;
            Target = target;
            UI = ui;
            ContextServices = new BPMContextServices();
        }

        public DTE DTE { get; private set; }
        public object Target { get; private set; }
        public IUIService UI { get; private set; }
        public BPMContextServices ContextServices { get; private set; }

        /// <summary>The installed package whose command BPMServices.BPMAction runs: its owner and params file.</summary>
        public Guid Owner { get; internal set; }
        public string ParamFile { get; internal set; }

        /// <summary>Values kept in the solution's Globals.</summary>
        public BPMContextValues Solution { get { return new BPMContextValues(DTE.Solution.Globals); } }

        /// <summary>Values kept in the target project's Globals.</summary>
        public BPMContextValues Project { get { return new BPMContextValues(((Project)Target).Globals); } }
    }

    public class BPMContextValues
    {
        private readonly Globals globals;

        internal BPMContextValues(Globals globals)
        {
            this.globals = globals;
        }

        /// <summary>The value of that name, null when there is none.</summary>
        public BPMContextValue this[string name] { get { return this[name, false]; } }

        /// <summary>With create, a missing value is made empty.</summary>
        public BPMContextValue this[string name, bool create]
        {
            get
            {
                if (globals[name] == null)
                {
                    if (!create)
                        return null;
                    globals[name] = "";
                }
                return new BPMContextValue(globals, name);
            }
        }
    }

    public class BPMContextValue
    {
        private readonly Globals globals;
        private readonly string name;

        internal BPMContextValue(Globals globals, string name)
        {
            this.globals = globals;
            this.name = name;
        }

        public string Value
        {
            get { return globals[name] as string; }
            set { globals[name] = value; }
        }
    }

    public class UpdateMessageEventArgs : EventArgs
    {
        public string message;
    }

    /// <summary>Receives each step of an install; returning false stops it.</summary>
    public delegate bool UpdateProgressMessage(UpdateMessageEventArgs e);

    public class BPMContextServices
    {
        /// <summary>
        /// Installs the package folder that EVVADEX made: its owner is the GUID of the entity in its
        /// Entity.xml, and it is copied to BPMDBDir/owner, replacing an older install.
        /// </summary>
        public bool UpdateFromDirectory(string dir, UpdateProgressMessage progress)
        {
            if (!Report(progress, "Installing the package in " + dir))
                return false;
            XElement entity = XDocument.Load(Path.Combine(dir, "Entity.xml")).Root.DescendantsAndSelf("entity").First();
            string owner = new Guid((string)entity.Attribute("GUID")).ToString();
            string target = Path.Combine(BPMServices.DBDir, owner);
            if (Directory.Exists(target))
            {
                if (!Report(progress, "Removing the installed package " + owner))
                    return false;
                Directory.Delete(target, true);
            }
            if (!Report(progress, "Copying the package to " + target))
                return false;
            string source = Path.GetFullPath(dir).TrimEnd(Path.DirectorySeparatorChar);
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string copy = target + file.Substring(source.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            return Report(progress, "Installed package " + owner);
        }

        private static bool Report(UpdateProgressMessage progress, string message)
        {
            return progress(new UpdateMessageEventArgs { message = message });
        }
    }
}
