/*
 * Carries the run settings BPATMain reads: configuration, HTML root, source and destination paths,
 * support URI and logger. The settings are public fields; the private properties only forward the
 * constructor's arguments into them.
 */
namespace BPAT
{
    public class BPATMainParam
    {
        /// <summary>
        /// Public and writable, so callers can change them after construction.
        /// </summary>
        public string BPATConfigPath = null;
        public string BPATHtmlRootPath = null;
        public string BPATSourcePath = null;
        public string BPATDestinationPath = null;
        public string BPATSupportURI = null;
        public EVVADEX.IGCATLog Logger = null;

        /// <summary>
        /// No argument is checked; null values are stored as given.
        /// </summary>
        public BPATMainParam(string configPath, string htmlRoot, string srcPath, string dstPath, string supportUri, EVVADEX.IGCATLog logger)
        {
            _ConfigPath = configPath;
            _SourcePath = srcPath;
            _DestPath = dstPath;
            _HtmlRootPath = htmlRoot;
            _SupportUri = supportUri;
            _Logger = logger;
        }

        private string _ConfigPath
        {
            get { return BPATConfigPath; }
            set { BPATConfigPath = value; }
        }
        private string _SourcePath
        {
            get { return BPATSourcePath; }
            set { BPATSourcePath = value; }
        }
        private string _DestPath
        {
            get { return BPATDestinationPath; }
            set { BPATDestinationPath = value; }
        }
        private string _HtmlRootPath
        {
            get { return BPATHtmlRootPath; }
            set { BPATHtmlRootPath = value; }
        }
        private string _SupportUri
        {
            get { return BPATSupportURI; }
            set { BPATSupportURI = value; }
        }
        private EVVADEX.IGCATLog _Logger
        {
            get { return Logger; }
            set { Logger = value; }
        }
    }
}
