/*
 * Holds an entity's name, URL and GUID as strings fixed at construction, exposed through read-only
 * internal properties.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;

using Microsoft.SoftwareFactories.Blueprints;

namespace EVVADEX.config
{
    ///
    /// public class EVVADEXConfigEntity
    /// 
    ///    A metadata type.  This class encapsulates an entity (name, url and guid)
    ///    
    public class EVVADEXConfigEntity
    {
        private string _name = string.Empty;
        private string _url = string.Empty;
        private string _guid = string.Empty;


        /// <summary>
        /// Arguments are stored as given, so a null argument replaces the empty-string default.
        /// </summary>
        internal EVVADEXConfigEntity(
            string name, 
            string url, 
            string guid)
        {
            _name = name;
            _url = url;
            _guid = guid;
        }

        internal string Name{get{return _name;}}
        internal string Url{get{return _url;}}
        /// <summary>
        /// The GUID stays a string; nothing here checks its format.
        /// </summary>
        internal string Guid{get{return _guid;}}
    }
}
