/*
 * Fills HTML templates by replacing placeholder tokens with generated text. A BPATHtml loads its
 * template file into a StringBuilder when it is built, and subclasses add BPATHtmlPart objects to
 * _Parts, each pairing a token with its own template. CreatePage works out the output path and
 * calls BuildPage, which asks each part in list order to build its replacement and swaps that text
 * in for the token in the page, then writes the page out. BPATFileIdxArrayHtml rebuilds its part
 * list on every call and gives each part the FileIndexerInfo whose Tag matches the part's Tag. The
 * page buffer is edited in place, so a second CreatePage on the same object starts from the text
 * left by the first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace BPAT
{
    /// <summary>
    /// One substitution: Token is the text searched for in the page, and Replacement is whatever
    /// the subclass appended through addLineToReplacement while building.
    /// </summary>
    internal abstract class BPATHtmlPart
    {

        /// <summary>
        /// BPATHtml.BuildPart ignores the returned string and reads only Replacement afterwards.
        /// </summary>
        internal abstract string BuildPart(object o);

        private string _token = null;
        private string _template = null;
        private StringBuilder _replacement = null;
        /// <summary>
        /// BPATFileIdxArrayHtml matches this tag against FileIndexerInfo.Tag to choose the info
        /// each part is built from.
        /// </summary>
        protected string _tag = null;
        protected BPATHtmlPart(string token, string template)
        {
            _Token = token;
            _Template = template;
            _replacement = new StringBuilder();
        }
        protected void addLineToReplacement(string rpl)
        {
            // AppendLine adds a line terminator after each line, so every added line ends with a
            // newline in the finished page.
            _replacement.AppendLine(rpl);
        }


        protected string _Token
        {
            get { return _token; }
            set { _token = value; }
        }
        protected string _Template
        {
            get { return _template; }
            set { _template = value; }
        }
        protected StringBuilder _Replacement
        {
            get { return _replacement; }
            set { _replacement = value; }
        }
        protected string _Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }
        internal string Tag
        { get { return _Tag; } set { _Tag = value; } } 
        /// <summary>
        /// Turns the buffer into a string on every read.
        /// </summary>
        internal string Replacement
        { get { return _Replacement.ToString(); } }
        internal string Token
        { get { return _Token; } }

    }

    internal abstract class BPATHtml
    {
        /// <summary>
        /// The destination starts as the template's own directory and file name, so CreatePage with
        /// both arguments empty writes to the template's path.
        /// </summary>
        protected BPATHtml(string tmplPName)
        {
            _Parts = new List<BPATHtmlPart>();
            _TmplPathname = tmplPName;
            _DstPath = Path.GetDirectoryName(tmplPName);
            _DstFname = Path.GetFileName(tmplPName);
            _DstPathname = tmplPName;
            // The template is read only here; all later substitutions edit this buffer.
            _Page = new StringBuilder(BPATUtil.LoadFileAsString(tmplPName));
        }
        public virtual string CreatePage(string dstPath, string dstFname, object info)
        {
            string ret = null;
            
            // A null or empty argument keeps the current value; for example, CreatePage(null,
            // "x.html", info) writes x.html into the template's directory.
            if (!string.IsNullOrEmpty(dstPath))
                _DstPath = dstPath;
            if (!string.IsNullOrEmpty(dstFname))
                _DstFname = dstFname;
            _DstPathname = Path.Combine(_DstPath, _DstFname);

            StreamWriter w = null;
            string msg;
            
            try
            {
                // The file is opened before BuildPage runs, so it is created or emptied even if
                // building then throws.
                w = new StreamWriter(_DstPathname);
                w.Write(BuildPage(info));
                ret = _DstPathname;
            }
            catch (BPATException)
            {
                // BPATException subclasses pass through unchanged, so errors raised by parts keep
                // their own type; any other error is wrapped with the template and destination
                // names.
                throw;
            }
            catch (Exception e)
            {

                msg = BPATHtmlWriteException.MSG_STR + " <" + _TmplPathname + " -> " + _DstPathname + ">";
                throw new BPATHtmlWriteException(msg,e);
            }
            finally
            {
                // Runs on success and on failure, so the writer is closed in both cases.
                if (null != w)
                    w.Close();
            }
            // The full path that was written, or nothing if an exception left the method.
            return ret;
        }

        //
        //Each class that specializes this receives a "single" object in the 
        //info parameter that BuildPage is passed.
        //Classes that specialize this pass the info object down into the BuildPart
        //method which the specializing class specializes to build the part.
        //
        public virtual string BuildPage(object buildInfo)
        {
            string ret = null;

            foreach (BPATHtmlPart p in _Parts)
            {
                // StringBuilder.Replace swaps every occurrence of the token, and because parts run
                // in list order, a later part's token inside an earlier part's replacement is
                // replaced too.
                _Page.Replace(p.Token, BuildPart(p, buildInfo).Replacement);

            }

            ret = Page;

            return ret;
        }

        /// <summary>
        /// The default passes the same info object to every part; BPATFileIdxArrayHtml overrides
        /// this to give each part its own info.
        /// </summary>
        protected virtual BPATHtmlPart BuildPart(BPATHtmlPart p, object buildinfo)
        {
            p.BuildPart(buildinfo);
            return p;
        }

        //
        //BEGIN memberss
        //

        private List<BPATHtmlPart> _parts = null;
        private string _tmplPathname = null;
        private string _dstPath = null;
        private string _dstFname = null;
        private string _dstPathname = null;
        private StringBuilder _page = null;
        
        protected List<BPATHtmlPart> _Parts
        {
            get { return _parts; }
            set { _parts = value; }
        }
        protected string _TmplPathname
        {
            get { return _tmplPathname; }
            set { _tmplPathname = value; }
        }
        protected string _DstPath
        {
            get { return _dstPath; }
            set { _dstPath = value; }
        }
        protected string _DstFname
        {
            get { return _dstFname; }
            set { _dstFname = value; }
        }
        protected string _DstPathname
        {
            get { return _dstPathname; }
            set { _dstPathname = value; }
        }
        protected StringBuilder _Page
        {
            get { return _page; }
            set { _page = value; }
        }
        protected string Page
        {
            get { return _page.ToString(); }
            set { _page = new StringBuilder(value); }
        }
    }

    

    /// <summary>
    /// A page with one file-list part, built with the given depth, whose CreatePage passes the page
    /// object itself as the info, so the part receives IdxPath, HTMLPath, BaseName and ReportEmpty
    /// through IFileIndexerPart.
    /// </summary>
    internal class BPATFileIdxHtml:BPATHtml, IFileIndexerPart
    {
        private string _idxDir = null;
        private string _htmlPath = null;
        private int _depth = 0;


        internal BPATFileIdxHtml(string tmplPName, string idxDir, int depth)
            : base(tmplPName)
        {
            _IdxDir = idxDir;
            _depth = depth;
            _Parts.Add(new BPATFileListPart(BPATstr.FILES_replace, BPATstr.FILES_template,depth));
        }

        public override string CreatePage(string dstPath, string dstFname, object info)
        {
            // info must be a string, or the cast throws InvalidCastException before anything is
            // written.
            _HtmlPath =  (string)info;
            return base.CreatePage(dstPath,dstFname,this);
        }

        private string _IdxDir
        {
            get { return _idxDir; }
            set { _idxDir = value; }
        }

        private string _HtmlPath
        {
            get { return _htmlPath; }
            set { _htmlPath = value; }
        }

        private int _Depth
        {
            get { return _depth; }
            set { _depth = value; }
        }



        public string IdxPath { get { return _IdxDir; } }
        public string HTMLPath { get { return _HtmlPath; } }
        /// <summary>
        /// Read while BuildPage runs, after base.CreatePage has set _DstFname, so it follows the
        /// output file name: "index.html" gives "index".
        /// </summary>
        public string BaseName { get { return Path.GetFileNameWithoutExtension(_DstFname); } }
        public bool ReportEmpty { get { return true; } }
    }

    /// <summary>
    /// Builds one part per FileIndexerInfo passed in and fills each from its own info.
    /// </summary>
    internal class BPATFileIdxArrayHtml : BPATHtml
    {
        
        internal BPATFileIdxArrayHtml(string tmplPName)
            : base(tmplPName)
        {
        }

        public override string CreatePage(string dstPath, string dstFname, object info)
        {
            List<FileIndexerInfo> il = (List<FileIndexerInfo>)info;
            // Cleared on each call so parts from an earlier call are not built again.
            _Parts.Clear();

            foreach(FileIndexerInfo i in il)
                _Parts.Add(BPATFileIndexerBuilder.BuildPart(i));

            // The whole list is passed on, and the BuildPart override below picks each part's
            // entry out of it.
            return base.CreatePage(dstPath,dstFname,il);
        }

        protected override BPATHtmlPart BuildPart(BPATHtmlPart p, object buildinfo)
        {
            List<FileIndexerInfo> il = (List<FileIndexerInfo>)buildinfo;

            // Each part gets the info whose Tag matches its own, not the whole list.
            p.BuildPart(getIndexerInfo(p.Tag, il));

            return p;

            
        }

        private void setupParts(List<FileIndexerInfo> info)
        {
            foreach(FileIndexerInfo i in info)
            {
                System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(i.Tag));
                _Parts.Add(BPATFileIndexerBuilder.BuildPart(i));
            }
        }
        /// <summary>
        /// Linear search returning the first info whose Tag compares equal; with no match the
        /// result is null, and the assert stops only debug builds.
        /// </summary>
        private FileIndexerInfo getIndexerInfo(string tag, List<FileIndexerInfo> list)
        {
            FileIndexerInfo ret = null;
            foreach (FileIndexerInfo i in list)
                if (0 == tag.CompareTo(i.Tag))
                {
                    ret = i;
                    break;
                }
                    
            System.Diagnostics.Debug.Assert(!(null == ret));
            return ret;            
        }
    }
    /// <summary>
    /// Meant to build the guidance file names html
    /// </summary>
    internal class BPATGuidanceHtml : BPATFileIdxArrayHtml
    {
        internal BPATGuidanceHtml(string template)
            : base(template)
        {
        }

        public override string CreatePage(string dstPath, string dstFname, object info)
        {
            // The string info is the HTML path, turned into the two infos below before the normal
            // array build.
            return base.CreatePage(dstPath, dstFname, infoList((string)info));
        }

        private List<FileIndexerInfo> infoList(string htmlPath)
        {
            List<FileIndexerInfo> ret = new List<FileIndexerInfo>();

            // Media entry: the folder under the destination path, depth -1 and the guidance tag
            // and templates for media.
            FileIndexerInfo info = new FileIndexerInfo(Path.Combine(BPATMain.Object.BPATDestinationPath,BPATstr.HTML_opt_media), htmlPath, BaseName, BPATstr.FILES_replace,BPATstr.FILES_template, -1, BPATstr.GUIDANCE_mmedia_tag, BPATstr.GUIDANCE_mmedia_replace, BPATstr.GUIDANCE_mmedia_template);
            ret.Add(info);
            // Documents entry; its place after the media entry decides the order in which the two
            // parts are substituted.
            info = new FileIndexerInfo(Path.Combine(BPATMain.Object.BPATDestinationPath,BPATstr.HTML_opt_docs), htmlPath, BaseName, BPATstr.FILES_replace, BPATstr.FILES_template, -1, BPATstr.GUIDANCE_docs_tag, BPATstr.GUIDANCE_docs_replace, BPATstr.GUIDANCE_docs_template);        
            ret.Add(info);

            return ret;
        }
        
        public string BaseName { get { return Path.GetFileNameWithoutExtension(_DstFname); } }

    }
    /// <summary>
    /// Meant to build steps.html
    /// </summary>
    internal class BPATStepsHtml : BPATHtml
    {
        internal BPATStepsHtml(string tmpl):base(tmpl)
        {
            // A single part that replaces the steps token.
            _Parts.Add(new BPATStepsPart(BPATstr.STEPS_replace, BPATstr.TMPL_steps));
        }
    }

    internal class BPATSubIdxHtml:BPATFileIdxHtml
    {
        internal BPATSubIdxHtml(string tmplPName,string idxDir, int depth) : base(tmplPName, idxDir,depth)
        {
            // Added after the file-list part from the base constructor, so the sub-title token is
            // replaced after the file list.
            _Parts.Add(new BPATSubFilePart(BPATstr.SUB_title_replace,null));
        }
    }
}
