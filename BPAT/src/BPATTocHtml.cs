using System;
using System.IO;

/* ************************************************ */

namespace BPAT
  {
    /// <summary>
    /// Contents page with a section for the optional folders and a support section.
    /// </summary>
    internal class BPATTocHtml : BPATHtml
      {
        ////////////////////////////////////
        internal BPATTocHtml(
          String srcPName) : base(srcPName)
          {
            _Parts.Add(new BPATTOCPart("$$TOC_OPT_REPLACE$$", null));
            _Parts.Add(new BPATSupportPart("$$TOC_SUPPORT_REPLACE$$", null));
          }

        ////////////////////////////////////
        protected override BPATHtmlPart BuildPart(BPATHtmlPart p, object buildinfo)
          {
            // The type match is exact, so a subclass of BPATSupportPart keeps the caller's build
            // info. The support part always reads the config file under the BPAT source path,
            // whatever build info the caller passed.
            if (typeof(BPATSupportPart) == p.GetType())
            {
              buildinfo = System.IO.Path.Combine(BPATMain.Object.BPATSourcePath, @"config\gcatconfig.xml");
            }

            return base.BuildPart(p, buildinfo);
          }
      }// class BPATTocHtml
  }
