// Stand-in for Microsoft Word's interop assembly (Microsoft.Office.Interop.Word). Word is a host
// program that cannot run here: only the members that this program calls. Documents.Open reads an
// .mht (MIME HTML) file; SaveAs writes its text/html part, decoded from quoted-printable or base64,
// as the HTML file (whatever format is asked for; other parts such as images are not written);
// Quit ends the instance, after which Open fails.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Decoding happens once, when Documents.Open builds the Document, so a file with no text/html
    /// entity fails at Open, not at SaveAs. FindHtml reads an entity's headers (the first of a
    /// repeated name wins), walks multipart parts in order and recursively, and returns the first
    /// HTML body it decodes. The Quit flag sits on the Documents object that ApplicationClass
    /// holds.
    /// </summary>
    public enum WdSaveFormat { wdFormatFilteredHTML = 10 }

    public enum WdSaveOptions { wdDoNotSaveChanges = 0 }

    public interface _Application
    {
        Documents Documents { get; }
        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public class ApplicationClass : _Application
    {
        private readonly Documents documents = new Documents();

        public Documents Documents { get { return documents; } }

        /// <summary>
        /// All three arguments are ignored and nothing is closed, whereas Word acts on the
        /// SaveChanges value it is given.
        /// </summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            documents.Quit = true;
        }
    }

    public class Documents
    {
        internal bool Quit;

        /// <summary>
        /// Only FileName is read here; Word would also apply ReadOnly, Visible, Format and the
        /// other options.
        /// </summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            if (Quit)
                throw new InvalidOperationException("Word has quit");
            return new Document(File.ReadAllBytes((string)FileName), (string)FileName);
        }
    }

    public class Document
    {
        private readonly byte[] html;

        internal Document(byte[] mht, string name)
        {
            // Latin-1 maps each byte to one char and back, so undecoded bodies keep their bytes.
            html = FindHtml(Encoding.GetEncoding(28591).GetString(mht).Replace("\r\n", "\n"));
            if (html == null)
                throw new InvalidDataException(name + " holds no text/html part");
        }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            File.WriteAllBytes((string)FileName, html);
        }

        // The decoded body of the first text/html entity, looking inside multipart entities.
        private static byte[] FindHtml(string entity)
        {
            string headerText = entity, body = "";
            int split = entity.StartsWith("\n") ? 0 : entity.IndexOf("\n\n");
            if (split >= 0)
            {
                headerText = entity.Substring(0, split);
                body = entity.Substring(split + (split == 0 ? 1 : 2));
            }
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in Regex.Replace(headerText, "\n[ \t]+", " ").Split('\n'))
            {
                int colon = line.IndexOf(':');
                if (colon > 0 && !headers.ContainsKey(line.Substring(0, colon).Trim()))
                    headers.Add(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
            }
            string type, encoding;
            headers.TryGetValue("Content-Type", out type);
            headers.TryGetValue("Content-Transfer-Encoding", out encoding);
            type = type ?? "text/plain";
            string mediaType = type.Split(';')[0].Trim().ToLowerInvariant();

            if (mediaType.StartsWith("multipart/"))
            {
                Match boundary = Regex.Match(type, "boundary\\s*=\\s*\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
                if (!boundary.Success)
                    return null;
                string[] chunks = ("\n" + body).Split(new[] { "\n--" + boundary.Groups[1].Value.Trim() }, StringSplitOptions.None);
                for (int i = 1; i < chunks.Length && !chunks[i].StartsWith("--"); i++)
                {
                    int lineEnd = chunks[i].IndexOf('\n');
                    byte[] found = lineEnd < 0 ? null : FindHtml(chunks[i].Substring(lineEnd + 1));
                    if (found != null)
                        return found;
                }
                return null;
            }
            if (mediaType != "text/html")
                return null;

            switch ((encoding ?? "").Trim().ToLowerInvariant())
            {
                case "base64":
                    return Convert.FromBase64String(Regex.Replace(body, "\\s", ""));
                case "quoted-printable":
                    return DecodeQuotedPrintable(body);
                default:
                    return Encoding.GetEncoding(28591).GetBytes(body);
            }
        }

        private static byte[] DecodeQuotedPrintable(string body)
        {
            var bytes = new List<byte>();
            for (int i = 0; i < body.Length; i++)
            {
                if (body[i] != '=')
                    bytes.Add((byte)body[i]);
                else if (i + 1 < body.Length && body[i + 1] == '\n')
                    i++; // soft line break
                else if (i + 2 < body.Length && Uri.IsHexDigit(body[i + 1]) && Uri.IsHexDigit(body[i + 2]))
                {
                    bytes.Add(System.Convert.ToByte(body.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                    bytes.Add((byte)'=');
            }
            return bytes.ToArray();
        }
    }
}
