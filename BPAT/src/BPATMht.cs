/*
 * Converts documents to filtered HTML by automating Word. Each instance starts a Word application
 * in its constructor, Convert opens a source file and saves it under the new name, and Dispose or
 * the finalizer quits Word.
 */
using System;
using Microsoft.Office.Interop.Word;
using System.Reflection;

namespace BPAT
{
    internal class BPATMht : IDisposable
    {
        /// <summary>
        /// Missing.Value fills each optional COM argument so Word uses its defaults.
        /// </summary>
        private static Object missing = Missing.Value;        
        private Microsoft.Office.Interop.Word._Application _word = null;

        internal BPATMht()
        {
            // Each instance starts its own Word application, which stays running until Dispose or
            // the finalizer quits it.
            _Word = new Microsoft.Office.Interop.Word.ApplicationClass();
        }

        ~BPATMht()
        {
            try
            {
                // Errors while quitting are swallowed, because an exception thrown from a
                // finalizer would end the process.
                Dispose(false);
            }
            catch
            {
            }
        }

        internal String Convert(String srcPName, String dstPName)
        {
            Object oFormat = WdSaveFormat.wdFormatFilteredHTML;
            Object oFileName = srcPName;
            Object oNewName = dstPName;
            Microsoft.Office.Interop.Word.Document oDoc = _Word.Documents.Open(
                ref oFileName, ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing);
            
            // wdFormatFilteredHTML writes HTML to dstPName, and that same name is returned.
            oDoc.SaveAs(ref oNewName, ref oFormat, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);

            return dstPName;
        }


        /// <summary>
        /// Call when done -- close word object - otherwise no more conversions are possible..
        /// </summary>
        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        protected void Dispose(bool disposing)
        {
            // The null check makes repeated calls do nothing once Word has quit.
            if (null != _Word)
            {
                Object oLeaveChanges = WdSaveOptions.wdDoNotSaveChanges;
                // wdDoNotSaveChanges quits without saving changes to the documents still open.
                _word.Quit(ref oLeaveChanges, ref missing, ref missing);
                _word = null;

                // Only an explicit Dispose suppresses the finalizer, which would otherwise try to
                // quit Word again.
                if (disposing) GC.SuppressFinalize(this);
            }
        }
        #endregion

        private Microsoft.Office.Interop.Word._Application _Word
        {
            get { return _word; }
            set { _word = value; }
        }
    }

}
