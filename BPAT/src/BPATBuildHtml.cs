/*
 * Generates the HTML tree under the build map's destination directory. It first checks which
 * optional folders exist there, then writes one file-index page for each folder it finds. After
 * that it creates the guidance, code, table-of-contents and steps pages from templates in the tree
 * directory. ProcessBuild drives the whole run, and it must set the tree path before calling
 * checkBuildOptionalIndex, because that helper resolves its templates against it. Each page object
 * is built on a template path and then given its own build input through CreatePage.
 */
using System;
using System.IO;

/* ************************************************ */

namespace BPAT
  {
    internal class BPATBuildHtml
      {
        private BPATBuildHtmlMap _map = null;
        private String _treePath = null;

        /* ******************************************** */

        public BPATBuildHtml(
          BPATBuildHtmlMap map)
          {
            _Map = map;
          }

        /* ******************************************** */

        public void ProcessBuild()
          {
            // The folder check runs once here, and the same object feeds the index checks and the
            // code and ToC pages, so all of them see the same set of folders.
            BPATOptDir optDir = new BPATOptDir(_Map.baseDirs.dest);

            // Determine the output tree
            _TreePath = System.IO.Path.Combine(_Map.baseDirs.dest, BPATstr.HTML_tree_dir);

            // Create the optional Index files
            checkBuildOptionalIndex(optDir.HasFrameworks, BPATstr.TMPL_frameworks, BPATstr.HTML_opt_framwworks, -1);
            checkBuildOptionalIndex(optDir.HasBPMPackages, BPATstr.TMPL_BPM, BPATstr.HTML_opt_BPM, -1);
            checkBuildOptionalIndex(optDir.HasDocs, BPATstr.TMPL_docs, BPATstr.HTML_opt_docs, -1);
            checkBuildOptionalIndex(optDir.HasSamples, BPATstr.TMPL_samples, BPATstr.HTML_opt_samples, -1);
            checkBuildOptionalIndex(optDir.HasSource, BPATstr.TMPL_source, BPATstr.HTML_opt_source, -1);
            checkBuildOptionalIndex(optDir.HasDemos, BPATstr.TMPL_demos, BPATstr.HTML_opt_demos, -1);
            checkBuildOptionalIndex(optDir.HasMedia, BPATstr.TMPL_media, BPATstr.HTML_opt_media, -1);

            // The guidance page gets the tree path as its build input, while the code and ToC
            // pages below get the folder-check object.
            string path = System.IO.Path.Combine(_TreePath, BPATstr.TMPL_guidance);
            BPATHtml html = new BPATGuidanceHtml(path);
            html.CreatePage(null, null, _TreePath);


            // Code.html
            // ToC.html
            // Steps.html

            path = System.IO.Path.Combine(_TreePath, BPATstr.TMPL_code);
            html = new BPATCodeHtml(path);
            html.CreatePage(null, null, optDir);

            path = System.IO.Path.Combine(_TreePath, BPATstr.TMPL_toc);
            html = new BPATTocHtml(path);
            html.CreatePage(null, null, optDir);

            path = System.IO.Path.Combine(_TreePath, BPATstr.TMPL_steps);
            html = new BPATStepsHtml(path);
            // The steps page reads from a fixed file name inside the tree directory rather than
            // from the folder-check object.
            html.CreatePage(null, null, System.IO.Path.Combine(_TreePath, "project.workflow.txt"));
          }

        /* ******************************************** */

        private int checkBuildOptionalIndex(bool checkResult, string tmpl, string idx, int depth)
          {
            // Returns 1 when an index page was built and 0 when the folder was absent; the depth
            // is passed unchanged to the index page.
            int createdIdx = 0;
            if (checkResult)
              {
              tmpl = System.IO.Path.Combine(_TreePath, tmpl);
              // The template and the indexed folder come from different roots: the template from
              // the tree directory, the indexed folder from the destination root.
              BPATHtml html = new BPATFileIdxHtml(tmpl, System.IO.Path.Combine(_Map.baseDirs.dest, idx), depth);
              html.CreatePage(null, null, _TreePath);
              createdIdx++;
              }// if we have the wherewithall

            return createdIdx;
          }

        /* ******************************************** */

        private BPATBuildHtmlMap _Map
          {
            get { return _map; }
            set { _map = value; }
          }

        /* ******************************************** */

        private String _TreePath
          {
            get { return _treePath; }
            set { _treePath = value; }
          }

      }// BPATBuildHtml

  }// BPAT NS
