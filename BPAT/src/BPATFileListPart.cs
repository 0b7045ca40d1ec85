/*
 * Produces the HTML fragment that lists one folder. BuildPart takes the indexer info and either
 * lists the folder's subfolders and files or, if the folder is missing, writes a missing-folder
 * note. Each listed subfolder gets its own sub-index page through BPATSubIdxHtml. Each file
 * becomes a line from the part's template, with a link relative to the HTML output folder. Lines
 * are collected through addLineToReplacement, and the collected Replacement is returned. BuildPart
 * sets _IdxDir on each call and the helpers read it, so they only work after it is set.
 */
using System;
using System.Text;

namespace BPAT
  {
    internal class BPATFileListPart : BPATHtmlPart
      {
        private string _idxDir = null;
        private int _depth = 0;

        #region Construction

        internal BPATFileListPart(string token, string template, int depth) : base(token, template)
          {
            _Depth = depth;
          }

        #endregion

        #region Inherited methods

        internal override string BuildPart(object o)
          {
            string buildInfo = null;
            // The argument must implement IFileIndexerPart; any other object throws
            // InvalidCastException.
            IFileIndexerPart fip = (IFileIndexerPart)o;

            _IdxDir = fip.IdxPath;

            if (System.IO.Directory.Exists(_IdxDir))
              {
                buildInfo = dirExistsProcessing(fip);
              }
            else
              {
                buildInfo = dirNotExistsProcessing(fip);
              }

            return buildInfo;
          }

        #endregion

        #region Directory Helper methods

        private int buildDirectoryList(IFileIndexerPart fip, int depth)
          {
            int dirrAdded = 0;
            // Every subfolder page is built from the same sub-directory template in the HTML
            // output folder.
            string pathToSubHtml = System.IO.Path.Combine(fip.HTMLPath, BPATstr.TMPL_subdir);

            string[] dirs = System.IO.Directory.GetDirectories(_IdxDir);
            for (int y = 0; y < dirs.Length; y++)
              {
                if (checkDirectoryFilter(dirs[y]))
                  {
                    string subName = BPATUtil.GetSubName(fip.BaseName, dirs[y]);

                    // Build Sub idx/template
                    BPATHtml bHtml = new BPATSubIdxHtml(pathToSubHtml, dirs[y], depth);
                    // The caller has already reduced the depth, so each nesting level expands one
                    // level fewer than its parent.
                    string newSubPath = bHtml.CreatePage(null, subName, fip.HTMLPath);

                    // The link points to the created page's file name, while the visible text is
                    // the subfolder's own name.
                    StringBuilder sb = new StringBuilder(BPATstr.SUB_template);
                    sb.Replace(BPATstr.FILES_link_replace, System.IO.Path.GetFileName(newSubPath));
                    sb.Replace(BPATstr.FILES_txt_replace, System.IO.Path.GetFileName(dirs[y]));

                    addLineToReplacement(sb.ToString());

                    dirrAdded++;
                  }
              }

            return dirrAdded;
          }

        private bool checkDirectoryFilter(
          string target)
          {
            bool answer = true;

            // Skips a folder named X_files when X.html sits beside it; for example, report_files
            // is hidden only if report.html exists. A _files folder with no such page is still
            // listed.
            if (target.EndsWith("_files"))
              {
                StringBuilder sb = new StringBuilder(System.IO.Path.GetFileName(target));
                sb.Replace("_files", ".html");
                if (System.IO.File.Exists(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(target), sb.ToString())))
                  {
                    answer = false;
                  }

              }

            return answer;
          }

        #endregion

        #region File Helper methods

        private bool checkFileFilter(
          string target)
          {
            bool answer = true;
            string tg = System.IO.Path.GetFileName(target);

            // Names starting with a tilde are left out of the listing, for example ~temp.docx.
            if (tg.StartsWith("~")) answer = false;

            return answer;
          }

        #endregion

        #region Processors
        private string dirExistsProcessing(IFileIndexerPart fip)
          {
            string buildInfo = null;

            int filesAdded = 0;

            // With depth 0 only files are listed. A positive depth recurses with one level less;
            // for example, depth 2 gives subfolders depth 1. A negative depth is passed on
            // unchanged, so it never counts down to 0.
            if (_Depth != 0)
              filesAdded = buildDirectoryList(fip, (_Depth > 0) ? _Depth - 1 : _Depth);

            string[] files = System.IO.Directory.GetFiles(_IdxDir, "*", System.IO.SearchOption.TopDirectoryOnly);
            for (int x = 0; x < files.Length; x++)
              {
                if (checkFileFilter(files[x]))
                  {
                    StringBuilder sb = new StringBuilder(_Template);
                    string tg = System.IO.Path.GetFileName(files[x]);
                    // The link prefix is the same for every file: the path from the HTML folder to
                    // the indexed folder, such as ..\..\code\src.
                    string imgLink = BPATUtil.GetRelativePath(_IdxDir, fip.HTMLPath);

                    sb.Replace(BPATstr.FILES_link_replace, System.IO.Path.Combine(imgLink, tg));
                    sb.Replace(BPATstr.FILES_txt_replace, System.IO.Path.GetFileName(files[x]));

                    // write the output pass along
                    addLineToReplacement(sb.ToString());

                    // Add 1 for a HTML file
                    filesAdded++;
                  }
              }

            // Listed subfolders also count toward filesAdded, so the empty note appears only when
            // no files and no subfolders were listed.
            if (0 == filesAdded && fip.ReportEmpty)
              addLineToReplacement(BPATstr.FILES_empty);

            buildInfo = Replacement;

            return buildInfo;
          }

        private string dirNotExistsProcessing(IFileIndexerPart fip)
          {
            string buildInfo = null;

            // Without ReportEmpty, a missing folder adds no line.
            if (fip.ReportEmpty)
              {
              StringBuilder sb = new StringBuilder(BPATstr.FILES_dir_missing);

              sb.Replace(BPATstr.FILES_dir_missing_replace, _IdxDir);
              addLineToReplacement(sb.ToString());
              }

            buildInfo = Replacement;
            return buildInfo;
          }

        #endregion

        private String _IdxDir
          {
            get { return _idxDir; }
            set { _idxDir = value; }
          }

        private int _Depth
          {
            get { return _depth; }
            set { _depth = value; }
          }
      }
  }
