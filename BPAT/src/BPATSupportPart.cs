/*
 * Four replacement parts each fill an HTML template token from the argument passed to BuildPart,
 * appending lines through the inherited addLineToReplacement before returning text. The support
 * part uses the configured support URI, or else reads it from an XML file whose path is the
 * argument. The code and table-of-contents parts add one fixed string per flag set on a
 * BPATOptDir. The sub-file part turns a base name into a platform-specific relative path.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Xml;

namespace BPAT
{
    /// <summary>
    /// Replacement part for the URI of a Blueprint's public support site
    /// </summary>
    internal class BPATSupportPart : BPATHtmlPart
    {
        internal BPATSupportPart(string token, string tmplPName)
            : base(token, tmplPName)
        {

        }

        /// <summary>
        /// Builds the part
        /// </summary>
        /// <param name="o">path to the index or XML feed file (i.e., Default.htm or weblog.xml)</param>
        internal override string BuildPart(object o)
        {
            // A configured URI takes precedence, so the file is opened only when this is null or
            // empty.
            string supportString = BPATMain.Object.BPATSupportUri;
            if (string.IsNullOrEmpty(supportString))
            {
                XmlReader feedReader = null;
                try
                {
                    // The string cast is inside the try, so a non-string argument also ends up
                    // wrapped in BPATSupportUriException.
                    feedReader = new XmlTextReader((string)o);
                    // MoveToContent skips the XML declaration and comments to reach the root
                    // element. ReadToDescendant then searches only elements below the root and
                    // stops at the first "feed" found.
                    feedReader.MoveToContent();
                    if (feedReader.ReadToDescendant("feed"))
                    {
                        supportString = feedReader.GetAttribute("support");
                        // "page" is the fallback when the "support" attribute is absent or empty.
                        if (string.IsNullOrEmpty(supportString))
                            supportString = feedReader.GetAttribute("page");
                    }
                }
                catch (Exception xE)
                {
                    // Any open, parse or cast failure is rethrown with the original exception
                    // attached.
                    throw new BPATSupportUriException(xE);
                }
                finally { if (feedReader != null) feedReader.Close(); }
            }
            // This catches a file with no "feed" element or with both attributes missing, as well
            // as an empty configured value.
            if (string.IsNullOrEmpty(supportString))
            {
                throw new BPATSupportUriException();
            }
            
            addLineToReplacement(supportString);

            return Replacement;
        }
    }

    /// <summary>
    /// Replacement part for the index ('Readme.htm') subdir links
    /// </summary>
    internal class BPATCodePart : BPATHtmlPart
    {
        #region construction

        internal BPATCodePart(string token, string template) : base (token, template) { }

        #endregion
        #region methods

        internal override string BuildPart(object o)
        {
            string part = null;

            BPATOptDir oDir = (BPATOptDir)o;
            // The order of these checks fixes the order of the lines in the output.
            if (oDir.HasFrameworks) addLineToReplacement(BPATstr.CODE_frame);
            if (oDir.HasBPMPackages) addLineToReplacement(BPATstr.CODE_bpm);
            if (oDir.HasSamples) addLineToReplacement(BPATstr.CODE_samples);
            if (oDir.HasSource) addLineToReplacement(BPATstr.CODE_source);

            // This returns the whole buffer, not just the lines added in this call.
            part = _Replacement.ToString();

            return part;
        }

        #endregion
    }

    /// <summary>
    /// Replacement part for the index ('Readme.htm') table of contents
    /// </summary>
    internal class BPATTOCPart : BPATHtmlPart
    {
        #region construction

        internal BPATTOCPart(string token, string template) : base(token, template) { }

        #endregion
        #region methods

        internal override string BuildPart(object o)
        {
            string part = null;

            BPATOptDir oDir = (BPATOptDir)o;
            if (oDir.HasCode) addLineToReplacement(BPATstr.TOC_code);
            if (oDir.HasDemos) addLineToReplacement(BPATstr.TOC_demos);
            if (oDir.HasGuidance) addLineToReplacement(BPATstr.TOC_docs);
            if (oDir.HasSamples) addLineToReplacement(BPATstr.TOC_samples);

            part = _Replacement.ToString();

            return part;
        }

        #endregion
    }

    /// <summary>
    /// Replacement part for the 'Relative Path' column of all index files.
    /// </summary>
    internal class BPATSubFilePart : BPATHtmlPart
    {
        #region construction

        internal BPATSubFilePart(string token, string template) : base(token, template) { }

        #endregion
        #region methods

        internal override string BuildPart(object o)
        {
            StringBuilder part = new StringBuilder(((IFileIndexerPart)o).BaseName);
            
            // Each SUB_sep in the base name becomes the platform separator, for example "\" on
            // Windows.
            part.Replace(BPATstr.SUB_sep, Path.DirectorySeparatorChar.ToString());
            addLineToReplacement(part.ToString());

            // Only this single path is returned, although the shared buffer keeps every line
            // appended so far.
            return part.ToString();
        }

        #endregion
    }
}
