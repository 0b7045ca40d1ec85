/*
 * Exercises the BPAT web-site build and its static helpers. The end-to-end tests build a
 * BPATProject, call Go, and read the generated pages back through Page, checking which links
 * appear and which sections are left out. The remaining tests call BPATCopy.ProcessOneCopyMap,
 * BPATUtil.GetRelativePath and BPATWorkflow.loadStepsArray directly on files written to fresh
 * temporary folders. Each test makes its own project or folder, so no state is shared between
 * them.
 */
using System.Collections;
using System.IO;
using BPAT;
using Xunit;

namespace Blueprints.Tests
{
    public class BPATTests
    {
        [Fact]
        public void GoBuildsTheWebSiteFromTheProject()
        {
            // No support URI is passed to Go here, yet the TOC must still link to one, so the
            // project's own configuration has to supply it.
            var bp = new BPATProject();
            bp.Go();

            string toc = bp.Page("TOC.html");
            Assert.Contains("<a href=\"CODE.html\">Code</a>", toc);
            Assert.Contains("<a href=\"GUIDANCE.html\">Documents</a>", toc);
            Assert.Contains("<a href=\"SAMPLES.html\">Samples</a>", toc);
            // A section with nothing in it, such as DEMOS, gets no TOC link. The TOC must also
            // hold no "$$" at all, although sub-folder page names such as SAMPLES$$Extra.html use
            // it.
            Assert.DoesNotContain("DEMOS.html", toc);
            Assert.Contains("<a href=\"http://support.example/acme", toc);
            Assert.DoesNotContain("$$", toc);

            string code = bp.Page("CODE.html");
            Assert.Contains("<a href=\"SAMPLES.html\">", code);
            Assert.Contains("<a href=\"BPMPACKAGES.html\">", code);
            Assert.DoesNotContain("FRAMEWORKS.html", code);
            Assert.DoesNotContain("SOURCE.html", code); // code/source is empty: skipped
            Assert.Contains("Acme-RSS.zip", bp.Page("BPMPACKAGES.html"));

            string samples = bp.Page("SAMPLES.html");
            // A sub-folder gets its own page named parent$$child.html, linked as "child ...".
            // Files link relative to the html folder: backslash steps up, then the target's own
            // separators, as GetRelativePath produces below.
            Assert.Contains("<a href=\"SAMPLES$$Extra.html\">Extra ...</a>", samples);
            Assert.Contains("<a href=\"..\\code\\samples/Hello.cs\">Hello.cs</a>", samples);
            Assert.Contains("<a href=\"..\\code\\samples/Extra/More.cs\">More.cs</a>", bp.Page("SAMPLES$$Extra.html"));
            Assert.Contains("<h1>Folder SAMPLES/Extra", bp.Page("SAMPLES$$Extra.html"));
            // The linked file is copied under Web/code/samples with its text unchanged, so the
            // relative link above resolves.
            Assert.Equal("class Hello { }", File.ReadAllText(Path.Combine(bp.Web, "code", "samples", "Hello.cs")));

            Assert.Contains("<a href=\"DOCS$$Setup.html\">Setup ...</a>", bp.Page("DOCS.html"));
            string guidance = bp.Page("GUIDANCE.html");
            Assert.Contains("Text based Guidance", guidance);
            Assert.Contains("Guide.txt", guidance);
            // Only text guidance exists in this project, so the multi-media heading is left out of
            // the page.
            Assert.DoesNotContain("Multi-media Guidance", guidance);

            string steps = bp.Page("STEPS.html");
            // Each workflow line becomes one link. The same file can back several steps, an http
            // target stays as given, and a step without a file links to BLANK.html. The first line
            // names the workflow itself and gets no link.
            Assert.Contains("<a href=\"step1.html\">Step one</a><br/>", steps);
            Assert.Contains("<a href=\"step1.html\">Open it again</a><br/>", steps);
            Assert.Contains("<a href=\"http://acme.example/docs\">Read on</a><br/>", steps);
            Assert.Contains("<a href=\"BLANK.html\">Think it over</a><br/>", steps);
            Assert.DoesNotContain("project.workflow", steps);
            // The step's .mht becomes step1.html with exactly this text and a trailing newline. No
            // step1.mht remains in the html folder, while BLANK.html is written there for steps
            // without a file.
            Assert.Equal("<html><body><p class=MsoNormal>Open the project</p></body></html>\n", bp.Page("step1.html"));
            Assert.False(File.Exists(Path.Combine(bp.Web, "html", "step1.mht")));
            Assert.True(File.Exists(Path.Combine(bp.Web, "html", "BLANK.html")));
        }

        [Theory]
        [InlineData(false)] // missing
        [InlineData(true)]  // present but empty, with skip-empty
        public void RequiredSourceFolderMissingOrEmptyThrows(bool create)
        {
            // Both cases use a path under a fresh temp folder; only when create is true does the
            // folder exist, and then it is empty.
            string src = Path.Combine(MonoHost.TempDir(), "samples");
            if (create)
                Directory.CreateDirectory(src);
            // Unlike SkipEmptyLeavesAnEmptyFolderOut, the fourth argument is true here. With it, a
            // missing or empty source throws instead of being skipped, and the message must name
            // the source path.
            var e = Assert.Throws<BPATSourceDirException>(() => BPATCopy.ProcessOneCopyMap(src, MonoHost.TempDir(), true, true, true));
            Assert.Contains(src, e.Message);
        }

        [Fact]
        public void MissingWorkflowTextStopsTheJob()
        {
            var bp = new BPATProject();
            // With the workflow text gone, Go must throw, and its message must name the missing
            // file.
            File.Delete(Path.Combine(bp.Dir, "content", "workflow", "project.workflow.txt"));
            var e = Assert.Throws<BPATMissingFileException>(() => bp.Go());
            Assert.Contains("project.workflow.txt", e.Message);
        }

        [Theory]
        [InlineData(false, true, false, 0)]
        [InlineData(false, false, true, 0)]
        [InlineData(true, true, true, 1)]
        public void SkipEmptyLeavesAnEmptyFolderOut(bool withFile, bool skipEmpty, bool copied, int count)
        {
            // The rows trace the count and the folder. An empty source with skipEmpty returns 0
            // and creates no destination. Without skipEmpty it still creates the empty
            // destination. One file is copied and 1 is returned.
            string src = MonoHost.TempDir();
            if (withFile)
                File.WriteAllText(Path.Combine(src, "a.cs"), "a");
            string dst = Path.Combine(MonoHost.TempDir(), "out");
            Assert.Equal(count, BPATCopy.ProcessOneCopyMap(src, dst, true, false, skipEmpty));
            Assert.Equal(copied, Directory.Exists(dst));
        }

        [Theory]
        [InlineData("<gcatconfig><feed page=\"http://acme.example/news\" support=\"http://acme.example/help\" /></gcatconfig>", "http://acme.example/help")]
        [InlineData("<gcatconfig><feed page=\"http://acme.example/news\" /></gcatconfig>", "http://acme.example/news")]
        public void SupportUriComesFromGcatconfigWhenNotGiven(string gcatconfig, string expected)
        {
            var bp = new BPATProject();
            // The config is written before Go, so an empty argument falls back to it: the support
            // attribute if present, else the feed page. A non-empty argument to a second Go on the
            // same project takes precedence.
            bp.Write("config/gcatconfig.xml", gcatconfig);
            bp.Go("");
            Assert.Contains("<a href=\"" + expected, bp.Page("TOC.html"));

            bp.Go("http://given.example");
            Assert.Contains("<a href=\"http://given.example", bp.Page("TOC.html"));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("<gcatconfig><other /></gcatconfig>")]
        public void NoSupportUriThrows(string gcatconfig)
        {
            // With no gcatconfig file, or one without a feed element, an empty argument leaves no
            // source for the link, so Go throws.
            var bp = new BPATProject();
            if (gcatconfig != null)
                bp.Write("config/gcatconfig.xml", gcatconfig);
            Assert.Throws<BPATSupportUriException>(() => bp.Go(""));
        }

        // Under MONO_IOMAP=all a backslash is the alternative separator, as the job's paths mix them.
        [Theory]
        [InlineData("/p/WEB/code\\samples", "/p/WEB/html", "..\\code\\samples")]
        [InlineData("/p/code/src", "/p/html/sub", "..\\..\\code/src")]
        [InlineData("/p/a/b/c", "/p/x/y/z/", "..\\..\\..\\a/b/c")]
        [InlineData("/p/docs", "/p/html", "..\\docs")]
        [InlineData("/p/WEB/htmlx", "/p/WEB/html", "..\\htmlx")] // siblings sharing leading letters
        public void RelativeLinksGoUpFromTheHtmlFolder(string target, string start, string expected)
        {
            // There is one ".." per folder left in start after the shared prefix, and a trailing
            // slash adds none: x/y/z/ gives three. The steps are joined by backslashes while the
            // rest of the target keeps its own separators. The htmlx row checks that the prefix is
            // matched by whole folder names, not by leading letters.
            Assert.Equal(expected, BPATUtil.GetRelativePath(target, start));
        }

        [Theory]
        [InlineData("Step one;step1.mht", new[] { "Step one", "step1.mht" })]
        [InlineData("Review;;notes.doc", new[] { "Review", "notes.doc" })]
        [InlineData(";orphan.mht", new[] { "orphan.mht" })]
        [InlineData("Think it over", new[] { "Think it over" })]
        public void WorkflowLinesSplitOnSemicolons(string line, string[] fields)
        {
            string file = Path.Combine(MonoHost.TempDir(), "project.workflow.txt");
            // The file holds the workflow name, a blank line and the case line. The blank line is
            // dropped, leaving two entries: the name, then the case split on ';'. Empty fields
            // vanish, as the ";;" and leading ";" rows show.
            File.WriteAllText(file, "project.workflow.mht\r\n\r\n" + line + "\n");
            ArrayList steps = BPATWorkflow.loadStepsArray(file);
            Assert.Equal(2, steps.Count);
            Assert.Equal(fields, (string[])steps[1]);
        }
    }
}
