/*
 * Holds one configured command's settings as read-only values, along with the hook kind it drives.
 * A static dictionary, filled on first use, maps the command keywords in EVVADEXDefaults to GPType
 * values, and mapGPType looks keywords up in it.
 */
namespace EVVADEX.config
{
    using System.Collections.Generic;

    public class EVVADEXConfigCommand
    {
        private string _guid = string.Empty;
        private string _cmd = string.Empty;
        private string _host = string.Empty;
        private string _pluginClass = string.Empty;
        private string _type = string.Empty;
        private string _description = string.Empty;
        private GPType _gpType = GPType.unspecified;

        /// <summary>
        /// Shared by all instances and filled once by init with 13 keywords, none of which maps to
        /// unspecified.
        /// </summary>
        static Dictionary<string, GPType> map = new Dictionary<string,GPType>();

        /// <summary>
        /// unspecified must stay the first member. A failed TryGetValue in mapGPType leaves
        /// default(GPType), value 0, which equals unspecified only because of this order.
        /// </summary>
        internal enum GPType
        {
            unspecified,
            next ,
            manage,
            undo ,
            insertproject ,
            update  ,
            about  ,
            feedback ,
            info ,
            configviewpoint ,
            config ,
            init,
            projectglidepathcentral,
            startup,
        };

        /// <summary>
        /// The Count check prevents a second fill, because Dictionary.Add would throw
        /// ArgumentException on the repeated keys.
        /// </summary>
        private static void init()
        {

            if (map.Count == 0)
            {
                map.Add(EVVADEXDefaults.NextCommand, GPType.next);
                map.Add(EVVADEXDefaults.ManageCommand, GPType.manage);
                map.Add(EVVADEXDefaults.UndoCommand, GPType.undo);
                map.Add(EVVADEXDefaults.InsertProjectCommand, GPType.insertproject);
                map.Add(EVVADEXDefaults.UpdateCommand, GPType.update);
                map.Add(EVVADEXDefaults.FeedbackCommand, GPType.feedback);
                map.Add(EVVADEXDefaults.InfoCommand, GPType.info);
                map.Add(EVVADEXDefaults.ConfigViewpointCommand, GPType.configviewpoint);
                map.Add(EVVADEXDefaults.ConfigCommand, GPType.config);
                map.Add(EVVADEXDefaults.AboutCommand, GPType.about);
                map.Add(EVVADEXDefaults.ProjectGlidepathCentral, GPType.projectglidepathcentral);
                map.Add(EVVADEXDefaults.InitCommand, GPType.init);
                map.Add(EVVADEXDefaults.StartupCommand, GPType.startup);
            }
        }

        /// <summary>
        /// Chains to the full constructor with GPHook set to unspecified.
        /// </summary>
        private EVVADEXConfigCommand(string guid, string cmd, string host, string pluginClass, string type, string description)
            :this (guid, cmd, host, pluginClass, type, description, GPType.unspecified )
        {
        }

        /// <summary>
        /// Arguments are stored as given, so a null argument replaces the string.Empty default.
        /// </summary>
        internal EVVADEXConfigCommand(string guid, string cmd, string host, string pluginClass, string type, string description, GPType gpType)
        {
            _guid = guid; 
            _cmd =  cmd; 
            _host = host; 
            _pluginClass = pluginClass; 
            _type = type; 
            _description = description;
            _gpType = gpType;
        }

        /// <summary>
        /// Case-sensitive lookup: "WORKFLOW" gives next, while "workflow" or an unknown word gives
        /// unspecified. A null command makes TryGetValue throw ArgumentNullException.
        /// </summary>
        internal static GPType mapGPType(string command)
        {
            if (map.Count == 0)
                init();

            GPType gpType = GPType.unspecified;

            map.TryGetValue(command, out gpType);

            return gpType;

        }


        internal string Guid 
        {
            get { return _guid; }
        }

        internal string Cmd
        {
            get { return _cmd; }
        }

        internal string Host
        {
            get { return _host; }
        }

        internal string PluginClass
        {
            get { return _pluginClass; }
        }

        internal string Type
        {
            get { return _type; }
        }

        internal string Description
        {
            get { return _description; }
        }

        internal GPType GPHook
        {
            get { return _gpType; }
        }

    }
}
