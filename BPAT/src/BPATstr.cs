/*
 * Gathers the fixed strings used to build an HTML page tree from templates: directory names,
 * placeholder tokens, HTML link snippets, template file names, option sub-paths and error formats,
 * plus a read-only interface for indexed file parts. The placeholders nest: a template constant
 * carries tokens that other constants here name exactly, so replacing those tokens fills that
 * template. The TOC and CODE link snippets point at file names that match the TMPL constants, so
 * renaming one needs the matching rename in the other.
 */
namespace BPAT
{
    public static class BPATstr
    {
        // All the relative paths are relative to the High Directory - buildOutput\htmlroot
        public const string special_config  = "config";
        public const string special_html    = "htmlroot";

        public const string SPECIAL_token_workflow = "wkflow";
        public const string SPECIAL_token_mht = "mht";
        


        public const string GUIDANCE_mmedia_replace = "$$MEDIA_REPLACE$$";
        public const string GUIDANCE_docs_replace = "$$DOCS_REPLACE$$";
        /// <summary>
        /// The embedded $$FILES_REPLACE$$ equals FILES_replace, so that constant is the token that
        /// receives the file list; the docs template on the next line holds the same token.
        /// </summary>
        public const string GUIDANCE_mmedia_template = "Multi-media Guidance<br> \n$$FILES_REPLACE$$<br> \n<br>";
        public const string GUIDANCE_docs_template = "Text based Guidance<br> \n$$FILES_REPLACE$$<br> \n<br>";
        public const string GUIDANCE_mmedia_tag = "media";
        public const string GUIDANCE_docs_tag = "docs";

        public const string TOC_support_replace = "$$TOC_SUPPORT_REPLACE$$";
        
        public const string TOC_opt_replace     = "$$TOC_OPT_REPLACE$$";
        public const string TOC_docs            = "<p><a href=\"GUIDANCE.html\">Documents</a></p>";
        public const string TOC_code            = "<p><a href=\"CODE.html\">Code</a></p>";
        public const string TOC_demos           = "<p><a href=\"DEMOS.html\">Demos</a></p>";
        public const string TOC_samples         = "<p><a href=\"SAMPLES.html\">Samples</a></p>";
        
        public const string STEPS_replace       = "$$STEPS_REPLACE$$";
        public const string STEPS_txt_replace   = "$$step_txt$$";
        public const string STEPS_link_replace  = "$$step_link$$";
        /// <summary>
        /// The two tokens inside equal STEPS_link_replace and STEPS_txt_replace. For example,
        /// replacing them with a.html and Step 1 gives a link to a.html with the text Step 1,
        /// followed by a line break.
        /// </summary>
        public const string STEPS_template      = "<a href=\"$$step_link$$\">$$step_txt$$</a><br/>";

        public const string CODE_replace        = "$$CODE_REPLACE$$";
        public const string CODE_frame          = "<p><a href=\"FRAMEWORKS.html\">Frameworks</a></p>";
        public const string CODE_bpm            = "<p><a href=\"BPMPACKAGES.html\">Blueprint Packages</a></p>";
        public const string CODE_samples        = "<p><a href=\"SAMPLES.html\">Samples</a></p>";
        public const string CODE_source         = "<p><a href=\"SOURCE.html\">Source</a></p>";

        public const string FILES_replace       = "$$FILES_REPLACE$$";
        public const string FILES_link_replace  = "$$file_link$$";
        public const string FILES_txt_replace   = "$$file_txt$$";
        public const string FILES_template      = "<p><a href=\"$$file_link$$\">$$file_txt$$</a></p>";
        public const string FILES_empty         = " ( Empty Directory ) ";
        /// <summary>
        /// This token carries one trailing space, while in FILES_dir_missing the token is followed
        /// by two spaces. Replacing the token with X therefore removes one of those spaces and
        /// gives " ( Missing Directory X ) ".
        /// </summary>
        public const string FILES_dir_missing_replace = "$$dir_missing$$ ";
        public const string FILES_dir_missing   = " ( Missing Directory $$dir_missing$$  ) ";

        /// <summary>
        /// Reuses the file_link and file_txt tokens of FILES_template, so the same two replace
        /// constants fill it; the link text gains a trailing ellipsis.
        /// </summary>
        public const string SUB_template        = "<p><a href=\"$$file_link$$\">$$file_txt$$ ...</a></p>";
        public const string SUB_sep             = "$$";
        public const string SUB_title_replace   = "$$SUB_REPLACE$$";


        // The following are for the opts enum See: BPATHTMLGen.HTMLopts 
        public const string HTML_opt_code       = "code";
        public const string HTML_opt_guidance   = "guidance";
        /// <summary>
        /// These sub-paths use backslash separators and nest under the code or guidance names on
        /// the lines around them.
        /// </summary>
        public const string HTML_opt_framwworks = "code\\frameworks";
        public const string HTML_opt_BPM        = "code\\BPMpackages";
        public const string HTML_opt_samples    = "code\\samples";
        public const string HTML_opt_source     = "code\\source";
        public const string HTML_opt_demos      = "demos";
        public const string HTML_opt_docs       = "guidance\\docs";
        public const string HTML_opt_media      = "guidance\\media";

        public const string HTML_root_dir       = "";
        public const string HTML_tree_dir       = "html";

        // BPAT template names
        public const string TMPL_toc            = "TOC.html";
        public const string TMPL_code           = "CODE.html";
        public const string TMPL_frameworks     = "FRAMEWORKS.html";
        public const string TMPL_BPM            = "BPMPACKAGES.html";
        public const string TMPL_source         = "SOURCE.html";
        public const string TMPL_samples        = "SAMPLES.html";
        public const string TMPL_demos          = "DEMOS.html";
        public const string TMPL_guidance       = "GUIDANCE.html";
        public const string TMPL_docs           = "DOCS.html";
        public const string TMPL_media          = "MEDIA.html";
        public const string TMPL_subdir         = "SUB.html";
        public const string TMPL_steps          = "STEPS.html";

        /// <summary>
        /// Relative path with a backslash separator, under the directory that special_config names.
        /// </summary>
        public const string SPATH_gcatconfig    = @"config\gcatconfig.xml";

        // errors text
        public const string FC_bad_chars = "{0} appears to be a bad filename in {1}";
        /// <summary>
        /// Both error texts are composite format strings: argument 0 is the file name and argument
        /// 1 is the place it was checked in.
        /// </summary>
        public const string FC_not_found = "The file {0} was not found in {1}";
    }

    /// <summary>
    /// A read-only contract with no implementation in this file: implementers supply two paths, a
    /// base name and a flag, and no setters are required.
    /// </summary>
    interface IFileIndexerPart
    {
        string IdxPath { get; }
        string HTMLPath { get; }
        string BaseName { get; }
        bool ReportEmpty { get; }
    }
}
