/*
 * Reads each stage's XML map from the configuration directory into its map type. Each getter joins
 * ConfigPath with a fixed file name, deserialize opens that file and runs XmlSerializer for the
 * requested type, and the getter casts the result back.
 */
using System;
using System.IO;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BPAT
{
    /// <summary>
    /// Loads the XML maps from the configuration directory with XmlSerializer. ConfigPath must be
    /// set first, because with it null, Path.Combine throws ArgumentNullException.
    /// </summary>
    public class BPATReadXML
    {
        private static string _configPath = null;
        private const string CopyMapFilename = "BPATCopyMap.xml";
        private const string MHTConvertMapFilename = "BPATMhtMap.xml";
        private const string CopySpecialMapFilename = "BPATCopySpecialMap.xml";
        private const string BuildHtmlMapFilename = "BPATBuildHtmlMap.xml";

        /// <summary>
        /// Static, so one value serves the whole process; BPATMain.setup assigns it before any map
        /// is read.
        /// </summary>
        public static string ConfigPath
        { get { return _ConfigPath; } set { _ConfigPath = value; } }


        internal static BPATCopySpecialMap GetBPATSpecialCopyMap()
        {
            // Reads the same file as GetBPATCopySpecialMap below.
            return (BPATCopySpecialMap)deserialize(CopySpecialMapPathname, typeof(BPATCopySpecialMap));
        }

        internal static BPATCopyMap GetBPATCopyMap()
        {
            return (BPATCopyMap)deserialize(CopyMapPathname, typeof(BPATCopyMap));
        }

        internal static BPATMhtConvertMap GetBPATMhtConvertMap()
        {
            return (BPATMhtConvertMap)deserialize(MHTConvertMapPathname, typeof(BPATMhtConvertMap));
        }

        internal static BPATCopySpecialMap GetBPATCopySpecialMap()
        {
            return (BPATCopySpecialMap)deserialize(CopySpecialMapPathname, typeof(BPATCopySpecialMap));
        }

        internal static BPATBuildHtmlMap GetBPATBuildHtmlMap()
        {
            return (BPATBuildHtmlMap)deserialize(BuildHtmlMapPathname, typeof(BPATBuildHtmlMap));
        }


        /// <summary>
        /// Deserializes a map XML file located in the config path.
        /// </summary>
        /// <param name="fullPathName"></param>
        /// <returns></returns>
        private static Object deserialize(String fullPathName, Type type)
        {
            Object ret = null;
            StreamReader sr = null;

            
            try 
	        {
                // Nothing is caught here, so a missing file or malformed XML raises its exception
                // to the caller.
                sr = new StreamReader(fullPathName);  
                // A new serializer is built for the requested type on every call.
                XmlSerializer s = new XmlSerializer(type);

                ret = s.Deserialize(sr);
	        }
	        finally
	        {
                // Runs on success and on failure, so the file is closed in both cases.
                if (null != sr)
                    sr.Close();
	        }

            
            return ret;
        }

        /// <summary>
        /// Built on each read, so a change to ConfigPath affects every later load.
        /// </summary>
        private static string CopyMapPathname
        { get { return Path.Combine(_ConfigPath, CopyMapFilename); } }

        private static string CopySpecialMapPathname
        { get { return Path.Combine(_ConfigPath, CopySpecialMapFilename); } }

        private static string MHTConvertMapPathname
        { get { return Path.Combine(_ConfigPath, MHTConvertMapFilename); } }        
        
        private static string BuildHtmlMapPathname
        { get { return Path.Combine(_ConfigPath, BuildHtmlMapFilename); } }

        private static string _ConfigPath
        { get { return _configPath; } set { _configPath = value; } }
    }
}
