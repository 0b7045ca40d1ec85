/*
 * A page type holding one code part, bound to the code replacement token, with no template of its
 * own.
 */
using System;

/* ************************************************ */

namespace BPAT
  {
    internal class BPATCodeHtml : BPATHtml
      {
        internal BPATCodeHtml(
          String srcPName) : base(srcPName)
          {
            _Parts.Add(new BPATCodePart(BPATstr.CODE_replace, null));
          }
      }
  }// BPAT NS
