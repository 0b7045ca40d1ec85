/*
 * The constructor writes the project's files under a new temp folder, and Go runs BPATMain over
 * them into the WEB folder. The instance itself is the log BPATMain is given, so every message and
 * exception text lands in Logged for tests to search. Page reads a generated page from WEB/html.
 */
using System;
using System.IO;
using BPAT;

namespace Blueprints.Tests
{
    // A small blueprint project "Acme" in a temp folder, laid out as BPAT reads it, and its run
    // as BASMForm.RunBPAT makes it (config and HTML root from the build output, WEB as destination).
    internal class BPATProject : EVVADEX.IGCATLog
    {
        public readonly string Dir;
        public readonly System.Text.StringBuilder Logged = new System.Text.StringBuilder();

        public BPATProject()
        {
            Dir = Path.Combine(MonoHost.TempDir(), "Acme");
            Write("code/samples/Hello.cs", "class Hello { }");
            Write("code/samples/Extra/More.cs", "class More { }");
            Write("code/BPMpackages/Acme-RSS.zip", "PK");
            // Created directly because Write only makes the folders of the files it writes, and
            // this one stays empty.
            Directory.CreateDirectory(Path.Combine(Dir, "code/source"));
            Write("guidance/docs/Guide.txt", "guide");
            Write("guidance/docs/Setup/Install.txt", "install");
            // After the first line, which names project.workflow.mht, each line is a title with an
            // optional target after ";": an .mht page, a link, none, and step1.mht a second time.
            Write("content/workflow/project.workflow.txt",
                "project.workflow.mht\r\nStep one;step1.mht\r\nRead on;http://acme.example/docs\r\nThink it over\r\nOpen it again;step1.mht\r\n");
            // Word's MHT form: multipart/related, the page quoted-printable, an image part beside it.
            Write("content/workflow/step1.mht",
                "MIME-Version: 1.0\r\nContent-Type: multipart/related;\r\n\tboundary=\"----=_NextPart_01\"\r\n\r\n" +
                "------=_NextPart_01\r\nContent-Transfer-Encoding: quoted-printable\r\nContent-Type: text/html; charset=\"us-ascii\"\r\n\r\n" +
                "<html><body><p class=3DMsoNormal>Open the =\r\nproject</p></body></html>\r\n\r\n" +
                "------=_NextPart_01\r\nContent-Transfer-Encoding: base64\r\nContent-Type: image/png\r\n\r\niVBORw0KGgo=\r\n\r\n" +
                "------=_NextPart_01--\r\n");
        }

        public string Web { get { return Path.Combine(Dir, "WEB"); } }

        public void Write(string relative, string text)
        {
            string path = Path.Combine(Dir, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        /// <summary>
        /// Creates WEB first and takes the config and its HTMLRoot from the BPATConfig folder in
        /// the test output directory.
        /// </summary>
        public void Go(string supportUri = "http://support.example/acme")
        {
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BPATConfig");
            Directory.CreateDirectory(Web);
            new BPATMain(new BPATMainParam(config, Path.Combine(config, "HTMLRoot"), Dir, Web, supportUri, this)).Go();
        }

        public string Page(string name)
        {
            return File.ReadAllText(Path.Combine(Web, "html", name));
        }

        public void Log(string message)
        {
            Logged.AppendLine(message);
        }

        public void LogException(Exception e)
        {
            Logged.AppendLine(e.ToString());
        }
    }
}
