using System;
using System.Text;
using System.IO;
using System.Collections;

namespace BPAT
{
    /// <summary>
    /// Handles workflow text files, where each line is a step split at ';' into a label and
    /// details.
    /// </summary>
    internal class BPATWorkflow
    {


        /// <summary>
        /// Process a workflow file
        /// - copies the file named by srcPathname to a
        /// file of the same base name in dstPath.
        /// - also copies the files referenced in the details of each step
        /// (skipping the first line and any URLs) from the workflow file's directory.
        /// </summary>
        /// <param name="srcPathname"></param>
        /// <param name="dstPath"></param>
        internal static void ProcessWorkflowTxt(string srcPathname, string dstPath)
        {
            //
            //We know the file srcPathname exists because that is checked
            //in BPATCopySpecial -- the failure is the same as BPATCopySpecial.processFile() --
            //we throw in both if the file doesn't exist.
            //The linked file copy below differs in that the file may not exist
            //at the target path. In that case we do NOT cause a failure.
            //

            if (0 == copyFile(srcPathname, dstPath))
            {
                // A workflow file missing at copy time stops the run, the same as a missing
                // required file in BPATCopySpecial.
                string msg = BPATMissingFileException.MSG_STR + " <" + srcPathname + ">";
                throw new BPATMissingFileException(msg, null);
            }

            // The workflow file is copied first. Linked files are looked up in its source
            // directory, not in dstPath.
            copyLinkedFiles(srcPathname, dstPath);

        }

        private static void copyLinkedFiles(string srcPathname, string dstPath)
        {
            ArrayList l = loadStepsArray(srcPathname);
            string workflowDir = Path.GetDirectoryName(srcPathname);  


            // Starts at 1 because the first line is not treated as a step. Only the second field
            // of a line names a file, and lines without one are skipped.
            for (int i = 1; i < l.Count; i++)
            {
                string[] parts = (string[])l[i];
                if (parts.Length > 1)
                {
                    string s = parts[1];
                    if (!BPATUtil.IsUrl(s))
                    {                        
                        // Only a malformed path string is logged and skipped here. A missing
                        // linked file is logged inside copyFile, and any other copy error
                        // still stops the run.
                        try
                        {
                            copyFile(Path.Combine(workflowDir, s), dstPath);
                        }
                        catch (ArgumentException)
                        {
                            StringBuilder sB = new StringBuilder();
                            sB.AppendFormat(BPATstr.FC_bad_chars,s,"BPATWorkflow.copyLinkedFiles()");
                            BPATMain.Logger.Log(sB.ToString());                                
                        }
                    }
                }
            }
        }

        //returns 0 if the file wasn't found (and logs it), 1 on success.
        private static int copyFile(string srcPName, string dstPath)
        {
            int ret = 0;
            String fileName = Path.GetFileName(srcPName);

            String msg;

            try
            {
                // A file linked from two steps is copied again over itself. Only
                // FileNotFoundException counts as not found; a missing directory is a copy error.
                File.Copy(srcPName, Path.Combine(dstPath, fileName), true);
                ret = 1;
            }
            catch (FileNotFoundException)
            {
                ret = 0;
                StringBuilder sB = new StringBuilder();
                sB.AppendFormat(BPATstr.FC_not_found, fileName, "BPATWorkflow.copyFile()");
                BPATMain.Logger.Log(sB.ToString());    
            }
            catch (Exception e)
            {
                msg = BPATFileCopyException.MSG_STR + " <" + srcPName + " -> " + Path.Combine(dstPath, fileName) + ">";
                throw new BPATFileCopyException(msg, e);
            }

            return ret;
        }

        /// <summary>
        /// reads the workflow file in srcPathName
        /// Splits the lines into
        /// into [actionLabel, details] pairs
        /// return 
        /// </summary>
        /// <param name="srcPathname"></param>
        /// <returns></returns>
        internal static ArrayList loadStepsArray(String srcPathname)
        {
            ArrayList ret = null;

            try
            {
                string steps = BPATUtil.LoadFileAsString(srcPathname);
                ret = getStepsArray(steps);

            }
            catch (Exception e)
            {
                // Any read or parse failure is rethrown wrapped as BPATLoadWorkflowTxtException.
                throw new BPATLoadWorkflowTxtException(e);
            }




            return ret;
        }

        /// <summary>
        /// returns array of string[]
        /// each string[] is {label,details}
        /// </summary>
        /// <param name="stepsStr"></param>
        /// <returns></returns>
        private static ArrayList getStepsArray(string stepsStr)
        {
            String[] lines;
            char[] sep = { '\n' };
            char[] detailSep = { ';', ';' };

            // Dropping '\r' makes CRLF and LF files split the same, and blank lines are discarded.
            stepsStr = stepsStr.Replace("\r", "");
            lines = stepsStr.Split(sep, StringSplitOptions.RemoveEmptyEntries);

            ArrayList ret = new ArrayList();

            // Split happens at each ';', so ";;" and ";" both separate fields and empty fields
            // vanish. For example, "Review;;notes.doc" gives {"Review","notes.doc"}. A line
            // starting with ';' loses its label, and its file name moves to the first field.
            foreach (string label in lines)
                ret.Add(label.Split(detailSep, StringSplitOptions.RemoveEmptyEntries));

            return ret;
        }
    }
}
