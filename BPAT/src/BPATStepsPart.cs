/*
 * Renders the steps section of an HTML page: BuildPart loads the step array for a workflow file
 * through BPATWorkflow.loadStepsArray, fills one copy of the steps template per step with its text
 * and link, and appends each via addLineToReplacement before returning the accumulated
 * Replacement.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using BPAT;

namespace BPAT
{
    internal class BPATStepsPart : BPATHtmlPart
    {
        internal BPATStepsPart(string token, string template)
            : base(token, template)
        { }

        internal override string BuildPart(object o)
        {
            string wfXmlFileName = (string)o;
            ArrayList als = BPATWorkflow.loadStepsArray(wfXmlFileName);
            string[] cur;
            StringBuilder sb;

            // Starts at index 1, so the first loaded entry is never rendered.
            for (int i = 1; i < als.Count; i++)
            {
                sb = new StringBuilder(BPATstr.STEPS_template);
                cur = (string[])(als[i]);
                sb.Replace(BPATstr.STEPS_txt_replace, cur[0]);

                sb.Replace(BPATstr.STEPS_link_replace, getLink(cur));
                addLineToReplacement(sb.ToString());
            }

            return Replacement;
        }

        private string getLink(string[] step)
        {
            string link = null;
            int loc;

            if (step.Length > 1)
            {
                // The match is case-insensitive on the last .mht, and everything from it on is
                // dropped: "docs/Step2.MHT" becomes "docs/Step2.html".
                loc = step[1].LastIndexOf(".mht", StringComparison.OrdinalIgnoreCase);
                if (-1 != loc)
                {
                    link = step[1].Substring(0, loc) + ".html";
                }
                else if (BPATUtil.IsUrl(step[1]))
                {
                    link = Path.Combine(string.Empty, step[1]);
                }
                else
                {
                    // Combining with an empty string yields step[1] itself; if Path.Combine throws
                    // on it, BLANK.html is used.
                    try
                    {
                        link = Path.Combine(string.Empty, step[1]);
                    }
                    catch
                    {
                        link = "BLANK.html";
                    }
                }
            }
            else
            {
                // A step with text only links to BLANK.html.
                link = "BLANK.html";
            }
            return link;
        }
    }
}
