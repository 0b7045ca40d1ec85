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
    public partial class BPMResourcesXml {
		
		private BPMResourcesXmlResource[] resourceField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("resource")]
		public BPMResourcesXmlResource[] resource {
			get {
				return this.resourceField;
			}
			set {
				this.resourceField = value;
			}
		}
	}
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class BPMResourcesXmlResource {
		
		private string guidField;
		
		private string argField;

        private string hostField;

        private string classField;

        private string typeField;

        private string descriptionField;

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string guid {
			get {
				return this.guidField;
			}
			set {
				this.guidField = value;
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
        public string host {
            get {
                return this.hostField;
            }
            set {
                this.hostField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string @class {
            get {
                return this.classField;
            }
            set {
                this.classField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }
}
