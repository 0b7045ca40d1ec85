// The blueprint's <Proj>_Params.xml, as EVVADEXParamBuilder writes it and the core's MenuFactory
// reads it (xsd style, only the members they use). Like BPMWorkflow, these have no namespace.
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// This is the params file's root element; without an ElementName, the element must be named
/// BASMParams and carry no namespace.
/// </summary>
[XmlType(AnonymousType = true)]
[XmlRoot(Namespace = "", IsNullable = false)]
public class BASMParams
{
    /// <summary>
    /// owner and autoworkflowdisplay are attributes of the root element, not child elements.
    /// </summary>
    [XmlAttribute] public string owner { get; set; }
    [XmlAttribute] public string autoworkflowdisplay { get; set; }

    /// <summary>
    /// Each of these is a child element named after the property and holding one value attribute; a
    /// missing element leaves the property null, so a read such as param.proj_name.value needs the
    /// element to be present.
    /// </summary>
    public BASMParamsProj_name proj_name { get; set; }
    public BASMParamsTemplate_name template_name { get; set; }
    public BASMParamsWorkflow_guid workflow_guid { get; set; }
    public BASMParamsUndo_guid undo_guid { get; set; }
    public BASMParamsViewpoint_guid viewpoint_guid { get; set; }
    public BASMParamsAbout_guid about_guid { get; set; }
    public BASMParamsConfig_guid config_guid { get; set; }
    public BASMParamsInit_guid init_guid { get; set; }
    public BASMParamsFeedback_guid feedback_guid { get; set; }
    public BASMParamsInfo_guid info_guid { get; set; }
    public BASMParamsManage_guid manage_guid { get; set; }
    public BASMParamsUpdate_guid update_guid { get; set; }
    /// <summary>
    /// BASMExtension's FEEDBACK command reads these two values to build its mailto address and
    /// subject.
    /// </summary>
    public BASMParamsFeedbackemail feedbackemail { get; set; }
    public BASMParamsFeedbacksubject feedbacksubject { get; set; }
    public BASMParamsCommand_table command_table { get; set; }
    public BASMParamsSource_zip source_zip { get; set; }

    /// <summary>
    /// menus, resources, commands and relatedblueprints each wrap repeated children named menu,
    /// resource, command and relatedblueprint.
    /// </summary>
    [XmlArrayItem("menu", IsNullable = false)]
    public BASMParamsMenu[] menus { get; set; }

    [XmlArrayItem("resource", IsNullable = false)]
    public BASMParamsResource[] resources { get; set; }

    [XmlArrayItem("command", IsNullable = false)]
    public BASMParamsCommand[] commands { get; set; }

    [XmlArrayItem("relatedblueprint", IsNullable = false)]
    public BASMParamsRelatedblueprint[] relatedblueprints { get; set; }
}

/// <summary>The elements that hold one value.</summary>
public abstract class BASMParamsValue
{
    /// <summary>
    /// Every single-value element is read through this one attribute.
    /// </summary>
    [XmlAttribute] public string value { get; set; }
}

/// <summary>
/// These subclasses add no members; each property's declared type tells the serializer which class
/// to create, and every one of them is read through value.
/// </summary>
public class BASMParamsProj_name : BASMParamsValue { }
public class BASMParamsTemplate_name : BASMParamsValue { }
public class BASMParamsWorkflow_guid : BASMParamsValue { }
public class BASMParamsUndo_guid : BASMParamsValue { }
public class BASMParamsViewpoint_guid : BASMParamsValue { }
public class BASMParamsAbout_guid : BASMParamsValue { }
public class BASMParamsConfig_guid : BASMParamsValue { }
public class BASMParamsInit_guid : BASMParamsValue { }
public class BASMParamsFeedback_guid : BASMParamsValue { }
public class BASMParamsInfo_guid : BASMParamsValue { }
public class BASMParamsManage_guid : BASMParamsValue { }
public class BASMParamsUpdate_guid : BASMParamsValue { }
public class BASMParamsFeedbackemail : BASMParamsValue { }
public class BASMParamsFeedbacksubject : BASMParamsValue { }
public class BASMParamsCommand_table : BASMParamsValue { }
public class BASMParamsSource_zip : BASMParamsValue { }

[XmlType(AnonymousType = true)]
public class BASMParamsMenu
{
    [XmlAttribute] public string caption { get; set; }
    [XmlAttribute] public string visibility { get; set; }
    [XmlAttribute] public string command { get; set; }
}

[XmlType(AnonymousType = true)]
public class BASMParamsResource
{
    /// <summary>
    /// Both attributes are kept as text, and nothing here parses guid as a Guid.
    /// </summary>
    [XmlAttribute] public string id { get; set; }
    [XmlAttribute] public string guid { get; set; }
}

[XmlType(AnonymousType = true)]
public class BASMParamsCommand
{
    /// <summary>
    /// An absent attribute leaves its property null rather than empty.
    /// </summary>
    [XmlAttribute] public string cmd { get; set; }
    [XmlAttribute] public string guid { get; set; }
}

[XmlType(AnonymousType = true)]
public class BASMParamsRelatedblueprint
{
    [XmlAttribute] public string description { get; set; }
    [XmlAttribute] public string workflowguid { get; set; }
    [XmlAttribute] public string unfoldguid { get; set; }
    [XmlAttribute] public string unfold { get; set; }
    /// <summary>
    /// As in the configuration file, unfold and dependent stay unparsed strings.
    /// </summary>
    [XmlAttribute] public string dependent { get; set; }
}

/// <summary>Reads a params file's text into BPParams.</summary>
public class BASMParamsLib
{
    /// <summary>
    /// The text is deserialized at once, so malformed XML or a different root element throws
    /// InvalidOperationException from the constructor.
    /// </summary>
    public BASMParamsLib(string xml)
    {
        // A new XmlSerializer is built on each construction, and the StringReader is disposed once
        // reading ends.
        using (var reader = new StringReader(xml))
            BPParams = (BASMParams)new XmlSerializer(typeof(BASMParams)).Deserialize(reader);
    }

    /// <summary>
    /// Set only by the constructor.
    /// </summary>
    public BASMParams BPParams { get; private set; }
}
