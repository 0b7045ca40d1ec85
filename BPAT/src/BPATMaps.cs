namespace BPAT
{
    using System.Xml.Serialization;

    // The XML maps in BPATConfig that BPATReadXML deserializes (xsd style, only the members
    // that BPAT uses).

    /// <summary>Source and destination base folders; an empty one is filled by BPATMain.</summary>
    public class BPATMapBaseDirs
    {
        [XmlAttribute] public string source { get; set; }
        [XmlAttribute] public string dest { get; set; }
    }

    /// <summary>BPATCopyMap.xml: the folders the bulk copy takes.</summary>
    public class BPATCopyMap
    {
        public BPATMapBaseDirs baseDirs { get; set; }
        [XmlElement("map")] public BPATCopyMapMap[] map { get; set; }
    }

    public class BPATCopyMapMap
    {
        [XmlAttribute] public string source { get; set; }
        [XmlAttribute] public string dest { get; set; }
        [XmlAttribute] public bool deep { get; set; }
        [XmlAttribute] public bool srcRequired { get; set; }
        [XmlAttribute] public bool skipEmpty { get; set; }
    }

    /// <summary>BPATMhtMap.xml: the folders whose .mht files become .html.</summary>
    public class BPATMhtConvertMap
    {
        public BPATMapBaseDirs baseDirs { get; set; }
        [XmlElement("map")] public BPATMhtConvertMapMap[] map { get; set; }
    }

    public class BPATMhtConvertMapMap
    {
        [XmlAttribute] public string source { get; set; }
        [XmlAttribute] public string dest { get; set; }
        [XmlAttribute] public bool deep { get; set; }
        [XmlAttribute] public bool keep { get; set; }
    }

    /// <summary>BPATCopySpecialMap.xml: files and folders copied or processed one by one.</summary>
    public class BPATCopySpecialMap
    {
        public BPATMapBaseDirs baseDirs { get; set; }
        [XmlElement("source")] public BPATCopySpecialMapSource[] source { get; set; }
    }

    public class BPATCopySpecialMapSource
    {
        [XmlAttribute] public string path { get; set; }
        [XmlAttribute] public bool special { get; set; }
        [XmlElement("file")] public BPATCopySpecialMapSourceFile[] file { get; set; }
    }

    public class BPATCopySpecialMapSourceFile
    {
        [XmlAttribute] public string name { get; set; }
        [XmlAttribute] public string dest { get; set; }
        [XmlAttribute] public bool isDir { get; set; }
        [XmlAttribute] public bool required { get; set; }
        [XmlAttribute] public string token { get; set; }
        [XmlAttribute] public string rename { get; set; }
    }

    /// <summary>BPATBuildHtmlMap.xml: only the base folders of the page building.</summary>
    public class BPATBuildHtmlMap
    {
        public BPATMapBaseDirs baseDirs { get; set; }
    }
}
