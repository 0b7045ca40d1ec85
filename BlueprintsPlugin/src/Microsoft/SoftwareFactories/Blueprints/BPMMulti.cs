namespace Microsoft.SoftwareFactories.Blueprints
{
    using System.Xml.Serialization;

    /// <summary>The tag BlueprintsMultiConfig keeps: the configurations run, each with its undo command.</summary>
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class BPMMulti
    {
        [XmlElement("item")]
        public BPMMultiItem[] item { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class BPMMultiItem
    {
        [XmlAttribute] public string config { get; set; }
        [XmlAttribute] public string undo { get; set; }
    }
}
