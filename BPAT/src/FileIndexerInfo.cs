/*
 * Holds the settings for one file index. These are where the indexed folder and the HTML output
 * live, the base name for sub-index pages, and the list part's token, template, depth and tag. An
 * optional wrapper token, template and empty flag complete the set. The same object is the
 * IFileIndexerPart that BPATFileListPart reads at build time and the recipe that
 * BPATFileIndexerBuilder turns into parts.
 */
using System;

namespace BPAT
  {
    internal class FileIndexerInfo : IFileIndexerPart
      {
        private string _idxPath = null;
        private string _htmlPath = null;
        private string _baseName = null;
        private bool _reportEmpty = false;

        private string _token = null;
        private string _template = null;
        private int _depth = 0;
        private string _tag = null;

        private string _w_token = null;
        private string _w_template = null;
        private bool _w_reportEmpty = false;

        internal FileIndexerInfo() { }

        /// <summary>
        /// This constructor does not set ReportEmpty or WrapperReportEmpty, so both start false;
        /// leaving out the wrapper arguments gives an unwrapped index.
        /// </summary>
        internal FileIndexerInfo(
          string idxPath,
          string htmlPath,
          string baseName,

          string token,
          string template,
          int depth,
          string tag,

          string wrapperToken = null,
          string wrapperTemplate = null)
          {
            IdxPath = idxPath;
            HTMLPath = htmlPath;
            BaseName = baseName;

            Token = token;
            Template = template;
            Depth = depth;
            Tag = tag;

            WrapperToken = wrapperToken;
            WrapperTemplate = wrapperTemplate;
          }

        public string IdxPath
          {
            get { return _idxPath; }
            set { _idxPath = value; }
          }

        public string HTMLPath
          {
            get { return _htmlPath; }
            set { _htmlPath = value; }
          }

        public string BaseName
          {
            get { return _baseName; }
            set { _baseName = value; }
          }

        public bool ReportEmpty
          {
            get { return _reportEmpty; }
            set { _reportEmpty = value; }
          }

        public string Token
          {
            get { return _token; }
            set { _token = value; }
          }

        public string Template
          {
            get { return _template; }
            set { _template = value; }
          }

        public int Depth
          {
            get { return _depth; }
            set { _depth = value; }
          }

        public string Tag
          {
            get { return _tag; }
            set { _tag = value; }
          }

        public string WrapperToken
          {
            get { return _w_token; }
            set { _w_token = value; }
          }

        public string WrapperTemplate
          {
            get { return _w_template; }
            set { _w_template = value; }
          }
        
        public bool WrapperReportEmpty
          {
            get { return _w_reportEmpty; }
            set { _w_reportEmpty = value; }
          }

        public bool IsWrapped
          {
            // A wrapper exists only when the token is non-empty; a wrapper template without a
            // token does not make the index wrapped.
            get { return !String.IsNullOrEmpty(_w_token); }
          }
      }
  }
