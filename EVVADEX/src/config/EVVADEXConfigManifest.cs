/*
 * Describes one manifest of the product family: file name, version, friendly name, description and
 * manifest type, all set once at construction and read through internal properties.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;

using static EVVADEX.EVVADEXContentMgr;

namespace EVVADEX.config
{
    ///
    /// public class EVVADEXConfigManifest
    /// 
    ///    A metadata type.  This class encapsulates a manifest in the product family
    ///    
    public class EVVADEXConfigManifest
    {
        private manifestType _mType;
        private string _name = String.Empty;
        private string _version = String.Empty;
        private string _friendly = String.Empty;
        private string _description = String.Empty;
        
        /// <summary>
        /// Arguments are stored unchecked; a null string replaces the empty-string default.
        /// </summary>
        internal EVVADEXConfigManifest(
            string name, 
            string version, 
            string friendly, 
            string descriptoin, 
            manifestType mType)
        {
            _name = name;
            _version = version;
            _friendly = friendly;
            _description = descriptoin;
            _mType = mType;
        }

        /// <summary>
        /// Exposes the name argument; it is returned under the name Filename.
        /// </summary>
        internal string Filename{get{return _name;}}
        internal string Version{get{return _version;}}
        internal string Friendly{get{return _friendly;}}
        internal string Description{get{return _description;}}
        /// <summary>
        /// manifestType comes from EVVADEXContentMgr through the using static directive.
        /// </summary>
        internal manifestType ManifestType{get{return _mType;}}

    }
}
