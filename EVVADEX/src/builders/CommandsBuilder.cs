/*
 * Collects command entries in memory and writes them out as one serialized BPMCommands document.
 * AddCommand checks each command's attributes, fills in defaults and queues it. ProcessFile then
 * copies the queue into an array and serializes the whole object over the target file, so every
 * AddCommand call must come before it.
 */
namespace EVVADEX.builders
{
    using System;
    using System.IO;
    using System.Collections;
    using System.Xml.Serialization;

    using Microsoft.SoftwareFactories.Blueprints;

    //
    // hierarchically densifys manifest of commands to contain an envelope
    //

    internal class CommandsBuilder : EVVADEXBuilder
    {
        private static string template =  "<command guid=\"$$GUID$$\" cmd=\"$$CMD$$\" host=\"$$HOST$$\"  class=\"$$CLASS$$\" type=\"$$TYPE$$\" description=\"$$DESC$$\" />";

        private static string host_default = "EVVADEXPlugin.dll";
        private static string class_default = "Microsoft.SoftwareFactories.Glidepath.Microsoft.SoftwareFactories.BASMExtension.execute";
        
        private static string token_default = "<!-- $$COMMANDS -->";
       
        /// <summary>
        /// Reused on every ProcessFile call; its command array is rebuilt from commandList each
        /// time.
        /// </summary>
        BPMCommands commandObj;
        ArrayList commandList;

        internal CommandsBuilder() 
            :base (token_default)
        {
            commandObj = new BPMCommands();
            commandList = new ArrayList();
        }

        /// <summary>
        /// Returns the live list that AddCommand fills, not a copy.
        /// </summary>
        public ArrayList CommandsList
        {
            get { return commandList; }
        }

        /// <summary>
        /// The StreamWriter opened on the path replaces any existing content, and configured is
        /// always written as "true".
        /// </summary>
        internal override void ProcessFile( string inFilename)
        {
            commandObj.command = new BPMCommandsCommand[commandList.Count];
            commandObj.configured = "true";

            // The as cast yields null for any list item that is not a BPMCommandsCommand, e.g. one
            // added directly through CommandsList.
            for (int x = 0; x < commandList.Count; x++)
                commandObj.command[x] = commandList[x] as BPMCommandsCommand;


            StreamWriter myWriter = new StreamWriter(inFilename);

            XmlSerializer mySerializer = new XmlSerializer(typeof(BPMCommands));
            mySerializer.Serialize(myWriter, commandObj);


            myWriter.Close();
  
        }

        /// <summary>
        /// Returns the command's Guid. When no guid is given, a new one is made in "N" format (32
        /// hex digits, no hyphens), and the Guid constructor at the end parses it back.
        /// </summary>
        internal Guid AddCommand(string packageName, string guid, string cmd, string host, string pluginClass, string type, string description)
        {
            Guid newGuid = Guid.Empty;

            if (guid == null || guid.Length == 0)
                guid = Guid.NewGuid().ToString("N");

            if (cmd == null || cmd.Length == 0)
                throw new Exception("No Command specified");

            if (host == null || host.Length == 0)
                host = host_default;

            if (pluginClass == null || pluginClass.Length == 0)
                pluginClass = class_default;

            if (type == null || type.Length == 0)
                type = string.Empty;

            if (description == null || description.Length == 0)
                description = string.Empty;


            // Any host other than the default or one ending in basmextension.dll must start with the
            // package name and a dot, compared without case, e.g. package "Sales" allows "Sales.Tools.dll".
            if (host != host_default && !host.ToLower().EndsWith("basmextension.dll") && !host.ToLower().StartsWith(packageName.ToLower() + "."))
                throw new EVVADEXException ("All Extension assemblies for this blueprint must be named: " + packageName + ".xxxx.dll" );

            BPMCommandsCommand command = new BPMCommandsCommand();

            command.guid = guid;
            command.cmd = cmd;
            command.host = host;
            command.@class = pluginClass;
            command.type = type;
            command.description = description;


            // Parsing happens after the Add, so a supplied guid that is not a valid Guid string
            // throws FormatException with the command already in the list.
            commandList.Add(command);

            newGuid = new Guid(guid);

            return newGuid;
        }

    }


}
