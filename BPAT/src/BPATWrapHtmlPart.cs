/*
 * Wraps the output of another part in its own template. The inner part is built on the same input,
 * and its text replaces the inner part's token inside the wrapper template; the result is added as
 * one line.
 */
using System;
using System.Text;

namespace BPAT
  {
    internal class BPATWrapHtmlPart : BPATHtmlPart
      {
        private BPATHtmlPart _payload = null;
        private bool _reportEmpty = false;

        #region Construction

        internal BPATWrapHtmlPart(
          string token,
          string template,
          BPATHtmlPart payload)
          : base(token, template)
          {
            _Payload = payload;
          }

        #endregion

        #region Inherited methods

        internal override string BuildPart(object o)
          {

            StringBuilder sb = new StringBuilder(_Template);
            string content = _Payload.BuildPart(o);

            // A null or empty inner result adds nothing, so no empty wrapper appears in the page.
            if (!String.IsNullOrEmpty(content))
              {
              // The placeholder in the wrapper template is the payload's own token, not the
              // wrapper's.
              sb.Replace(_Payload.Token, content);
              addLineToReplacement(sb.ToString());
              }

            return Replacement;

          }

        #endregion

        private BPATHtmlPart _Payload
          {
            get { return _payload; }
            set { _payload = value; }
          }
        
        private bool _ReportEmpty
          {
            get { return _reportEmpty; }
            set { _reportEmpty = value; }
          }


        internal bool ReportEmpty
          {
            get { return _ReportEmpty; }
            set { _ReportEmpty = value; }
          }

      }
  }
