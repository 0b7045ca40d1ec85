using System;

namespace BPAT
{
    //
    //Main driving class
    //
    public class BPATMain
    {
        private BPATMainParam _param = null;


        /// <summary>
        /// Records this instance in a static field. Static members such as Logger, Object and
        /// ResolveSpecialPath use the most recently constructed instance.
        /// </summary>
        public BPATMain(BPATMainParam param)
        {
            _Param = param;
            _Bpatmain = this;
        }

        public void Go()
        {
            // Must run first, because every map reader builds its path from the configuration
            // directory set here.
            setup();

            if (doTest())
                return;

            // Order matters. Special copies follow the bulk copy, MHT conversion works on files
            // already in the destination, and HTML pages are built last from the finished tree.
            Logger.Log("Doing bulk copies from source " + _Param.BPATSourcePath);
            doCopy();

            Logger.Log("Doing special copies from " + _Param.BPATSourcePath);
            doSpecial();

            Logger.Log("Converting MHT files to html ");
            doMht();

            Logger.Log("Building HTML output ");
            doHTML();

            return;
        }

        private bool doTest()
        {
            return false;
        }

        /// <summary>
        /// Resolves the special path names ("config", "htmlroot") to real directories.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string ResolveSpecialPath(string path)
        {
            string ret = null;

            // The match ignores case, so "Config" resolves like "config". A null path throws, and
            // an unknown name returns null outside debug builds.
            switch (path.ToLower())
            {
                case BPATstr.special_config:
                    ret = _bpatmain._BPATConfigPath;
                    break;
                case BPATstr.special_html:
                    ret = _bpatmain._BPATHtmlRootPath;
                    break;
                default:
                    System.Diagnostics.Debug.Fail("Unknown special path<" + path + ">");
                    break;
            }

            return ret;


        }


        // ***********************************************
    
        /// <summary>
        /// Get a BPATCopyMap, Fix any destinations birds -- set src and dest paths
        /// Tell BPATCopy to do the copy.
        /// </summary>
        private void doCopy()
        {
            BPATCopyMap map = BPATReadXML.GetBPATCopyMap();

            checkCopySrcDest(map, _BPATSourcePath, _BPATDestinationPath);
            BPATCopy c = new BPATCopy(map);
            c.ProcessCopy();
        }

        /// <summary>
        /// Get a BPATMhtConvertMap, Fix any destinations birds -- set src and dest paths
        /// Create a "Convertor" object from the map and 
        /// Convert aby MHTML OLE2 to HTML files 
        /// </summary>
        private void doMht()
        {
            BPATMhtConvertMap map = BPATReadXML.GetBPATMhtConvertMap();
            // Conversion reads and writes inside the destination, so it sees only files the copy
            // steps placed there.
            checkHtmConvertSrcDest(map, _BPATDestinationPath, _BPATDestinationPath);
            BPATConvertMht c = new BPATConvertMht(map);
            c.ProcessConvert();

        }


        /// <summary>
        /// This is called "special copy", but it isn't really a copy.
        /// It was once a copy. It has been augmented to allow a bit more...
        /// Anyway, "Special copy" takes special files from src path and copies
        /// or processes them to the dest.
        /// </summary>
        private void doSpecial()
        {
            BPATCopySpecialMap map = BPATReadXML.GetBPATSpecialCopyMap();
            checkCopySpecialSrcDest(map, _BPATSourcePath, _BPATDestinationPath);
            BPATCopySpecial c = new BPATCopySpecial(map);
            c.ProcessCopy();

        }

        /// <summary>
        /// Does the writing of the payload of the HTML building
        /// </summary>
        void doHTML()
        {
            BPATBuildHtmlMap map = BPATReadXML.GetBPATBuildHtmlMap();
            // HTML building also uses the destination as both source and destination base.
            checkBuildHtmlSrcDest(map, _BPATDestinationPath, _BPATDestinationPath);
            BPATBuildHtml b = new BPATBuildHtml(map);
            b.ProcessBuild();
        }

        /// <summary>
        /// Fix the destinations specified by the XML map to be the source or destination
        /// paths specified if and only if the XML map leaves their dest unspecified.
        /// </summary>
        /// <param name="map"></param>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        private void checkCopySrcDest(BPATCopyMap map, string src, string dst)
        {
            // Only empty entries are filled, so a path given in the XML map wins over the run's
            // parameters.
            if (string.IsNullOrEmpty(map.baseDirs.source))
            {
                map.baseDirs.source = src;
            }
            if (string.IsNullOrEmpty(map.baseDirs.dest))
            {
                map.baseDirs.dest = dst;
            }
        }

        /// <summary>
        /// Fix the destinations specified by the XML map to be the source or destination
        /// paths specified if and only if the XML map leaves their dest unspecified.
        /// </summary>
        /// <param name="map"></param>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        private void checkHtmConvertSrcDest(BPATMhtConvertMap map, string src, string dst)
        {
            if (string.IsNullOrEmpty(map.baseDirs.source))
            {
                map.baseDirs.source = src;
            }
            if (string.IsNullOrEmpty(map.baseDirs.dest))
            {
                map.baseDirs.dest = dst;
            }
        }

        /// <summary>
        /// Fix the destinations specified by the XML map to be the source or destination
        /// paths specified if and only if the XML map leaves their dest unspecified.
        /// </summary>
        /// <param name="map"></param>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        private void checkCopySpecialSrcDest(BPATCopySpecialMap map, string src, string dst)
        {
            if (string.IsNullOrEmpty(map.baseDirs.source))
            {
                map.baseDirs.source = src;
            }
            if (string.IsNullOrEmpty(map.baseDirs.dest))
            {
                map.baseDirs.dest = dst;
            }
        }
        /// <summary>
        /// Fix the destinations specified by the XML map to be the source or destination
        /// paths specified if and only if the XML map leaves their dest unspecified.
        /// </summary>
        /// <param name="map"></param>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        private void checkBuildHtmlSrcDest(BPATBuildHtmlMap map, string src, string dst)
        {
            if (string.IsNullOrEmpty(map.baseDirs.source))
            {
                map.baseDirs.source = src;
            }
            if (string.IsNullOrEmpty(map.baseDirs.dest))
            {
                map.baseDirs.dest = dst;
            }
        }



        //***********************************
        //Global public members
        //***********************************
        internal static BPATMain Object
        { get { return _Bpatmain; } set { _Bpatmain = value; } }

        internal String BPATSupportUri
        { get { return _Param.BPATSupportURI; } }

        internal String BPATDestinationPath
        { get { return _Param.BPATDestinationPath; } }

        internal String BPATSourcePath
        { get { return _Param.BPATSourcePath; } }

        /// <summary>
        /// Throws NullReferenceException if no BPATMain has been constructed yet.
        /// </summary>
        internal static EVVADEX.IGCATLog Logger
        { get { return _Bpatmain._Param.Logger; } }

        private static BPATMain _bpatmain = null;

        private static BPATMain _Bpatmain
        {
            get { return _bpatmain; }
            set { _bpatmain = value; }
        }

        private BPATMainParam _Param
        {
            get { return _param; }
            set { _param = value; }
        }

        private String _BPATConfigPath { get { return _Param.BPATConfigPath; } }
        private String _BPATHtmlRootPath { get { return _Param.BPATHtmlRootPath; } }
        private String _BPATSourcePath { get { return _Param.BPATSourcePath; } }
        private String _BPATDestinationPath { get { return _Param.BPATDestinationPath; } }

        private void setup()
        {
            BPATReadXML.ConfigPath = _BPATConfigPath;
        }

    }
}
