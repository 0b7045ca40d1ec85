/*
 * Maps the XML shape of a project's configuration onto classes that XmlSerializer can fill. Each
 * child element maps to a small class whose attributes become string properties. Wrapper elements
 * such as menus and resources become arrays of their repeated children. Every value stays a
 * string, so flags such as autoInstall come through as raw text and any parsing is left to the
 * reader. An element missing from the file leaves its property null, and a missing wrapper leaves
 * its array null rather than empty.
 */
namespace EVVADEX.config
{
    using System.Xml.Serialization;

    /// <summary>
    /// A blueprint project's Properties\Config.xml, as EVVADEXConfigClass, CommandClass and
    /// BPEditUX2 read it (xsd style, only the members they use).
    /// </summary>
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class Configuration
    {
        /// <summary>
        /// With no XmlElement attribute, each element name matches its property name, here and in
        /// the members below.
        /// </summary>
        public ConfigurationProject project { get; set; }
        public ConfigurationEntity entity { get; set; }
        public ConfigurationFeed feed { get; set; }
        public ConfigurationConfig_command config_command { get; set; }
        public ConfigurationTemplate template { get; set; }
        /// <summary>
        /// Five single-value elements share ConfigurationValue and are read from their value
        /// attribute; for example, includeSource value="true" gives the string true.
        /// </summary>
        public ConfigurationValue feedbackemail { get; set; }
        public ConfigurationValue feedbacksubject { get; set; }
        public ConfigurationValue includeSource { get; set; }
        public ConfigurationValue buildWebsite { get; set; }
        public ConfigurationValue autoInstall { get; set; }

        /// <summary>
        /// Read from an attribute on the root element, not from a child element.
        /// </summary>
        [XmlAttribute]
        public string autoworkflowdisplay { get; set; }

        /// <summary>
        /// The wrapper element takes the property name, menus, and each item inside it is a menu
        /// element.
        /// </summary>
        [XmlArrayItem("menu", IsNullable = false)]
        public ConfigurationMenu[] menus { get; set; }

        [XmlArrayItem("resource", IsNullable = false)]
        public ConfigurationResource[] resources { get; set; }

        [XmlArrayItem("customaction", IsNullable = false)]
        public ConfigurationCustomaction[] customactions { get; set; }

        /// <summary>
        /// unfold and dependent stay strings here; nothing converts them to booleans.
        /// </summary>
        [XmlArrayItem("relatedblueprint", IsNullable = false)]
        public ConfigurationRelatedblueprint[] relatedblueprints { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class ConfigurationProject
    {
        [XmlAttribute] public string name { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class ConfigurationEntity
    {
        [XmlAttribute] public string name { get; set; }
        [XmlAttribute] public string url { get; set; }
        [XmlAttribute] public string guid { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class ConfigurationFeed
    {
        [XmlAttribute] public string page { get; set; }
        [XmlAttribute] public string url { get; set; }
        /// <summary>
        /// interval is kept as text, and the type enforces no number format or unit.
        /// </summary>
        [XmlAttribute] public string interval { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class ConfigurationConfig_command
    {
        [XmlAttribute] public string type { get; set; }
        [XmlAttribute] public string description { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class ConfigurationTemplate
    {
        [XmlAttribute] public string filename { get; set; }
    }

    /// <summary>An element that holds one value: feedbackemail, includeSource, buildWebsite...</summary>
    public class ConfigurationValue
    {
        [XmlAttribute] public string value { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class ConfigurationMenu
    {
        [XmlAttribute] public string caption { get; set; }
        [XmlAttribute] public string visibility { get; set; }
        [XmlAttribute] public string command { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class ConfigurationResource
    {
        [XmlAttribute] public string id { get; set; }
        [XmlAttribute] public string host { get; set; }
        /// <summary>
        /// The @ prefix lets the C# keyword serve as a property name, while the XML attribute is
        /// still named class.
        /// </summary>
        [XmlAttribute] public string @class { get; set; }
        [XmlAttribute] public string description { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class ConfigurationCustomaction
    {
        [XmlAttribute] public string command { get; set; }
        [XmlAttribute] public string arg { get; set; }
        /// <summary>
        /// arg and arg2 are read as given, and a missing attribute leaves its property null.
        /// </summary>
        [XmlAttribute] public string arg2 { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class ConfigurationRelatedblueprint
    {
        [XmlAttribute] public string description { get; set; }
        [XmlAttribute] public string workflowguid { get; set; }
        [XmlAttribute] public string unfoldguid { get; set; }
        [XmlAttribute] public string unfold { get; set; }
        [XmlAttribute] public string dependent { get; set; }
    }
}
