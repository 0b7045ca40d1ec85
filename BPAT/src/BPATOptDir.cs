/*
 * Checks a destination directory once, at construction, for a fixed set of optional subfolders and
 * reports which of them exist. Each table entry pairs a folder name with a kind and a group. A
 * folder that is found is recorded by kind together with its full path, and it sets its group
 * flag. As a result, HasCode is true when frameworks, BPM, samples or source exists, and
 * HasGuidance is true when docs or media exists. Changes on disk after construction are not seen.
 */
using System.IO;
using System.Collections.Generic;

/* ************************************************ */

namespace BPAT
  {
    /* ************************************************ */

    class BPATOptDir
      {
        /// <summary>
        /// none marks an entry with no group; code and guidance are groups only and have no table
        /// row of their own.
        /// </summary>
        private enum opt { none, frame, bpm, samples, source, demos, docs, media, code, guidance };

        private class optmap
          {
            internal string path = null;
            internal opt type = opt.none;
            internal opt aggType = opt.none;
            /// <summary>
            /// Set only when the folder is found.
            /// </summary>
            internal string resolvedPath = null;

            internal optmap(
              string pth,
              opt typ,
              opt aggtyp)
              {
                path = pth;
                type = typ;
                aggType = aggtyp;
              }
          }

        private Dictionary<opt, optmap> _found = null;
        private string _dstPath = null;

        private bool hasGuidance = false;
        private bool hasCode = false;

        /// <summary>
        /// This is an instance field, so each object records resolved paths on its own optmap
        /// entries.
        /// </summary>
        private List<optmap> _map = new List<optmap>
   {
    new optmap(BPATstr.HTML_opt_framwworks, opt.frame, opt.code),
    new optmap(BPATstr.HTML_opt_BPM, opt.bpm, opt.code),
    new optmap(BPATstr.HTML_opt_samples, opt.samples, opt.code),
    new optmap(BPATstr.HTML_opt_source, opt.source, opt.code),
    new optmap(BPATstr.HTML_opt_demos, opt.demos, opt.none),
    new optmap(BPATstr.HTML_opt_docs, opt.docs, opt.guidance),
    new optmap(BPATstr.HTML_opt_media, opt.media, opt.guidance)
    };

        internal BPATOptDir(string dstPath)
          {
            _found = new Dictionary<opt, optmap>();

            foreach (var o in _map)
              {
                string pth = System.IO.Path.Combine(dstPath, o.path);

                if (Directory.Exists(pth))
                  {
                    // Add throws on a repeated kind; each kind appears once in the table.
                    _found.Add(o.type, o);
                    o.resolvedPath = pth;
                    // Demos carries opt.none, so finding it sets no group flag.
                    setAggregateFlags(o.aggType);
                  }
              }

            _dstPath = dstPath;
          }

        internal bool HasBPMPackages
          {
            get { return hasType(opt.bpm); }
          }

        internal bool HasCode
          {
            get { return hasType(opt.code); }
          }

        internal bool HasDemos
          {
            get { return hasType(opt.demos); }
          }

        internal bool HasDocs
          {
            get { return hasType(opt.docs); }
          }

        internal bool HasFrameworks
          {
            get { return hasType(opt.frame); }
          }

        internal bool HasGuidance
          {
            get { return hasType(opt.guidance); }
          }

        internal bool HasMedia
          {
            get { return hasType(opt.media); }
          }

        internal bool HasSamples
          {
            get { return hasType(opt.samples); }
          }

        internal bool HasSource
          {
            get { return hasType(opt.source); }
          }

        private string getResolvedPath(opt type)
          {
            string path = null;
            optmap o = null;
            
            // Returns null for a kind that was not found.
            if (_found.TryGetValue(type, out o)) path = o.resolvedPath;

            return path;
          }

        private bool hasType(opt type)
          {
            bool answer = false;

            // The group kinds read the flags set during construction; every other kind checks the
            // found table.
            switch (type)
              {
              case opt.guidance:
                answer = hasGuidance;
                break;
              case opt.code:
                answer = hasCode;
                break;
              default:
                answer = _found.ContainsKey(type);
                break;
              }

            return answer;
          }

        private void setAggregateFlags(
          opt type)
          {
            switch (type)
              {
              case opt.code:
                hasCode = true;
                break;
              case opt.guidance:
                hasGuidance = true;
                break;
              }
          }
      }// BPATOptDir
  }// BPAT NS
