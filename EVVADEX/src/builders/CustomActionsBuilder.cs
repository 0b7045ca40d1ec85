using System;
using System.IO;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.SoftwareFactories.Blueprints;

namespace EVVADEX.builders
{
    internal class CustomActionsBuilder : EVVADEXBuilder
    {
        private BPMCustomActions CustomActionsObj;
        private ArrayList CustomActionList;

        internal CustomActionsBuilder()
            : base("")
        {
            CustomActionsObj = new BPMCustomActions();
            CustomActionList = new ArrayList();
        }

        internal override void ProcessFile(string inFilename)
        {
            // take all our member CustomActionList 
            CustomActionsObj.customaction = new BPMCustomActionsCustomaction[CustomActionList.Count];
            for (int i = 0; i < CustomActionList.Count; i++)
            {
                CustomActionsObj.customaction[i] =
                    CustomActionList[i] as BPMCustomActionsCustomaction;
                // set runbeforeinstall to true if we are acceptEula or checkinstall
                if (CustomActionsObj.customaction[i].command.ToUpper() == "ACCEPTEULA")
                    CustomActionsObj.customaction[i].runbeforeinstall = "true";
                if (CustomActionsObj.customaction[i].command.ToUpper() == "INSTALLCHECK")
                    CustomActionsObj.customaction[i].runbeforeinstall = "true";
            }

            // create the file and then write
            StreamWriter TextOut = new StreamWriter(inFilename);

            XmlSerializer sxml = new XmlSerializer(typeof(BPMCustomActions));

            sxml.Serialize(TextOut, CustomActionsObj);
            TextOut.Close();

        }

        internal void AddCustomAction(string command, string arg, string arg2)
        {
            BPMCustomActionsCustomaction CustomActionAdd =
                new BPMCustomActionsCustomaction();
            CustomActionAdd.command = command;
            CustomActionAdd.arg = arg;
            CustomActionAdd.arg2 = arg2;
            CustomActionList.Add(CustomActionAdd);
        }

    } // end of CustomActionsBuilder class: subclasses EVVADEXBuilder

}  // end of namespace

namespace Microsoft.SoftwareFactories.Blueprints
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class BPMCustomActions {
        
        private BPMCustomActionsCustomaction[] customactionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("customaction")]
        public BPMCustomActionsCustomaction[] customaction {
            get {
                return this.customactionField;
            }
            set {
                this.customactionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class BPMCustomActionsCustomaction {
        
        private string runbeforeinstallField;
        
        private string commandField;
        
        private string argField;
        
        private string arg2Field;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string runbeforeinstall {
            get {
                return this.runbeforeinstallField;
            }
            set {
                this.runbeforeinstallField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string command {
            get {
                return this.commandField;
            }
            set {
                this.commandField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string arg {
            get {
                return this.argField;
            }
            set {
                this.argField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string arg2 {
            get {
                return this.arg2Field;
            }
            set {
                this.arg2Field = value;
            }
        }
    }
}
