/*
 * Defines the table-of-contents page with an options part and a support part. Before the support
 * part is built, its build input is replaced with the path of a configuration file under the
 * program's source path. The other part keeps the input the caller passed.
 */
using System;
using System.IO;

/* ************************************************ */

namespace BPAT
  {
    internal class BPATTocHtml : BPATHtml
      {
        ////////////////////////////////////
        internal BPATTocHtml(
          String srcPName) : base(srcPName)
          {
            _Parts.Add(new BPATTOCPart(BPATstr.TOC_opt_replace, null));
            _Parts.Add(new BPATSupportPart(BPATstr.TOC_support_replace, null));
          }

        ////////////////////////////////////
        protected override BPATHtmlPart BuildPart(BPATHtmlPart p, object buildinfo)
          {
            if (typeof(BPATSupportPart) == p.GetType())
            {
              buildinfo = System.IO.Path.Combine(BPATMain.Object.BPATSourcePath, BPATstr.SPATH_gcatconfig);
            }

            return base.BuildPart(p, buildinfo);
          }
      }// class BPATTocHtml
  }
