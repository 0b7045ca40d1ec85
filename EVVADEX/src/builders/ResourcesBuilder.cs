using System;
using System.IO;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections;

//XSD related classes
using Microsoft.SoftwareFactories.Blueprints;

namespace EVVADEX.builders
{
    ///
    /// an class that can process resource files
    /// 
    internal class ResourcesBuilder : EVVADEXBuilder
    {
        private BPMResourcesXml resourcesObj;
        private ArrayList resourceList;

        // the ctor
        internal ResourcesBuilder()
            : base(string.Empty)
        {
            resourcesObj = new BPMResourcesXml();
            resourceList = new ArrayList();
        }


        // write out what we know about the resources to our manifest file.
        internal override void ProcessFile(string inFilename)
        {
            // get our array ready for the output
            resourcesObj.resource = new BPMResourcesXmlResource[resourceList.Count];
            int i = 0;
            for (; i < resourceList.Count; i++)
            {
                // downcast it back
                resourcesObj.resource[i] = resourceList[i] as BPMResourcesXmlResource;
            }

            // ok, we know everything that we need.  lets write it out
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(inFilename))
            {
                XmlSerializer s = new XmlSerializer(typeof(BPMResourcesXml));
                s.Serialize(sw, resourcesObj);
            }
        }

        // add a resource to our manifest file.
        internal Guid AddResource(string guid, string id, string host, string pluginClass, string description)
        {
            Guid retVal = System.Guid.Empty;
            if (null == guid || guid.Length == 0)
                guid = System.Guid.NewGuid().ToString("N");
            if (null == host || host.Length == 0)
                host = String.Empty;
            if (null == id || id.Length == 0)
                id = string.Empty;
            if (null == description || description.Length == 0)
                description = string.Empty;
            BPMResourcesXmlResource resource = new BPMResourcesXmlResource();
            resource.guid = guid;
            resource.arg = null;
            resource.host = host;
            resource.@class = pluginClass;
            resource.type = id;
            resource.description = description;

            // our manifest file
            resourceList.Add(resource);
            retVal = new Guid(guid);
            return retVal;
        }
    }
}
