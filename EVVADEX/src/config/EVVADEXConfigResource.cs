/*
 * Holds one resource's settings as read-only values set by the constructor. Its six fields match
 * the guid, arg, host, class, type and description attributes of BPMResourcesXmlResource.
 */
namespace EVVADEX.config
{

    public class EVVADEXConfigResource
    {
        private string _arg = string.Empty;
        private string _host = string.Empty;
        private string _class = string.Empty;
        private string _type = string.Empty;
        private string _desc = string.Empty;
        private string _guid = string.Empty;

        internal EVVADEXConfigResource(string guid, string arg, string host, string pluginClass, string type, string desc)
        {
            _guid = guid;
            _arg = arg;
            _host = host;
            _class = pluginClass;
            _type = type;
            _desc = desc;
        }

        internal string Guid
        {
            get { return _guid; }
        }

        internal string Arg
        {
            get { return _arg; }
        }

        internal string Host
        {
            get { return _host; }
        }

        /// <summary>
        /// Returns the value passed to the constructor as pluginClass, which corresponds to the
        /// class attribute.
        /// </summary>
        internal string ClassName
        {
            get { return _class; }
        }

        internal string Type
        {
            get { return _type; }
        }

        internal string Description
        {
            get { return _desc; }
        }

    }
}
