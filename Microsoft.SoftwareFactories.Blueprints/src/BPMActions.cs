using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms.Design;
using System.Xml.Serialization;
using EnvDTE;

namespace Microsoft.SoftwareFactories.Blueprints
{
    public enum BPMEventType
    {
        UndoConfiguration,
    }

    public class BlueprintsEventArgs : EventArgs
    {
        public BPMEventType EventType { get; set; }
        public Guid GUID { get; set; }
    }

    /// <summary>Receives what a command run through BPMServices.BPMAction reports back.</summary>
    public delegate void BlueprintsEvent(BlueprintsEventArgs args);

    /// <summary>An installed command to run: its guid, its target and the UI, and, when set, the
    /// context to run it in and the callback that learns its package's undo command.</summary>
    public class BPMActionArgs
    {
        public BPMActionArgs(Guid guid, object target, IUIService ui)
        {
            Guid = guid;
            Target = target;
            UI = ui;
        }

        public Guid Guid { get; private set; }
        public object Target { get; private set; }
        public IUIService UI { get; private set; }
        public BlueprintsEvent BPMEvent { get; set; }
        public BPMContextBase Context { get; set; }
    }

    /// <summary>
    /// The installed commands of one type: enumerating it gives one item for each, with its
    /// description, guid (Key), package owner and cmd.
    /// </summary>
    public class BPMCommandTypeLookup : IEnumerable
    {
        private readonly List<BPMCommandTypeLookup> items = new List<BPMCommandTypeLookup>();

        public BPMCommandTypeLookup(string commandType)
        {
            foreach (InstalledCommand c in InstalledCommand.All().Where(c => c.Command.type == commandType))
                items.Add(new BPMCommandTypeLookup(c));
        }

        private BPMCommandTypeLookup(InstalledCommand c)
        {
            Description = c.Command.description;
            Key = new Guid(c.Command.guid);
            Owner = c.Owner;
            Command = c.Command.cmd;
        }

        public string Description { get; private set; }
        public Guid Key { get; private set; }
        public Guid Owner { get; private set; }
        public string Command { get; private set; }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    /// <summary>A command in an installed package's Commands.xml.</summary>
    internal class InstalledCommand
    {
        public Guid Owner;
        public string Folder;
        public BPMCommandsCommand Command;

        public static IEnumerable<InstalledCommand> All()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(BPMCommands));
            foreach (string package in Directory.GetDirectories(BPMServices.DBDir).OrderBy(d => d, StringComparer.Ordinal))
            {
                string file = Path.Combine(package, "Commands.xml");
                Guid owner;
                if (!File.Exists(file) || !Guid.TryParse(Path.GetFileName(package), out owner))
                    continue;
                BPMCommands commands;
                using (StreamReader reader = new StreamReader(file))
                    commands = (BPMCommands)serializer.Deserialize(reader);
                foreach (BPMCommandsCommand command in commands.command ?? new BPMCommandsCommand[0])
                    yield return new InstalledCommand { Owner = owner, Folder = package, Command = command };
            }
        }
    }
}
