using System;
using System.IO;


namespace BPAT
{
    /// <summary>
    /// Copies the folders listed in a BPATCopyMap into a freshly emptied destination base
    /// directory, one map entry at a time.
    /// </summary>
    public class BPATCopy
    {
        private BPATCopyMap _map = null;
        private BPATCopyMap _Map
        {
            set { _map = value; }
            get { return _map; }
        }

        public BPATCopy(BPATCopyMap map)
        {
            _Map = map;
        }
        public void ProcessCopy()
        {
            string srcBaseDir = _Map.baseDirs.source;
            string dstBaseDir = _Map.baseDirs.dest;
            string finalSourceDir = null;
            string finalDestDir = null;

            // The destination base is deleted and recreated before any copy, so nothing from an
            // earlier run survives into this output.
            checkDestBaseDir(dstBaseDir);

            foreach(BPATCopyMapMap dirMap in _Map.map)
            {
                // Each entry's source and dest are combined with the base directories; a rooted
                // entry path makes Path.Combine ignore the base.
                ProcessOneCopyMap(Path.Combine(srcBaseDir, dirMap.source), Path.Combine(dstBaseDir, dirMap.dest), dirMap.deep, dirMap.srcRequired, dirMap.skipEmpty);
            }
        }

        /// <summary>
        /// Returns the count from copyDirectory, or 0 when the source is absent or skipped as empty
        /// and not required.
        /// </summary>
        public static int ProcessOneCopyMap(string srcPath, string dstPath, bool deep, bool required, bool skipEmpty)
        {
            int retVal = 0;
            string msg;

            // A missing source and an empty source with skipEmpty set both land here, so a
            // required but empty source also throws.
            if (checkCopyDir(srcPath, skipEmpty))
            {
                BPATUtil.CheckCreateDir(dstPath);
                retVal = copyDirectory(srcPath, dstPath, deep);
            }
            else
                if (required)
                {
                    msg = BPATSourceDirException.MSG_STR + " <" + srcPath + ">";
                    throw new BPATSourceDirException(msg, null);
                }

            return (retVal);
        }

        /// <summary>
        /// Checks that the source directory fits required criteria, returns true if no error occurrs and directory is good, otherwise false is returned
        /// </summary>
        /// <param name="srcPath"></param>
        /// <param name="skipEmpty"></param>
        /// <returns>Returns true if no error occurrs and directories are good, otherwise false is returned</returns>
        private static bool checkCopyDir(string srcPath, bool skipEmpty) 
        {
            bool retVal = true;

            retVal = Directory.Exists(srcPath);

            if (retVal && skipEmpty)
            {
                // Files are counted first and subdirectories only when there are none; any single
                // entry of either kind makes the directory non-empty.
                int entryCount = Directory.GetFiles(srcPath, "*", SearchOption.TopDirectoryOnly).Length;
                if (0 == entryCount)
                    entryCount = Directory.GetDirectories(srcPath).Length;
                retVal = (0 != entryCount);
            }

            return (retVal);
        }

        /// <summary>
        /// Any failure deleting or creating the target, such as a locked file, is wrapped in
        /// BPATDestDirException with the cause attached.
        /// </summary>
        private void checkDestBaseDir(string dest)
        {
            try
            {
                if (Directory.Exists(dest))
                    Directory.Delete(dest, true);

                Directory.CreateDirectory(dest);
            }
            catch (Exception ex1)
            {
                string err = BPATDestDirException.MSG_STR + " <" + dest + ">";
                throw new BPATDestDirException(err, ex1);
            }
        }
 
        /// <summary>
        /// Copies all files from srcDir to dstDir plus subDirectories, if recursive is true.
        /// Whenever a filename is the same in both the source and destination, the source
        /// file will overwrite the one present in the destination
        /// </summary>
        /// <param name="srcPath">The source path that is the root path of the copy </param>
        /// <param name="dstPath">The destination path that will receive the copy of the files in the source  </param>
        /// <param name="recursive">If true, directories underneath the source path will be copied recursively </param>
        /// <returns>Returns the number of files copied and subdirectories processed in the process </returns>
        private static int copyDirectory(string srcPath, string dstPath, bool recursive)
        {
            // The count includes files copied here plus whatever RecurseDirectories returns for
            // the subdirectories below.
            int copyCount = 0;
            string[] srcFiles;
            string dstFilePath;

            try
            {
                srcFiles = Directory.GetFiles(srcPath);

                foreach (string srcFile in srcFiles)
                {
                    try
                    {
                        dstFilePath = Path.Combine(dstPath, Path.GetFileName(srcFile));
                        // Overwrite is forced, so a file reached by two map entries with the same
                        // destination keeps the copy made last.
                        File.Copy(srcFile, dstFilePath, true);  // force overwrite
                        copyCount++;
                    }
                    catch (Exception aex1)
                    {
                        string msg1 = BPATFileCopyException.MSG_STR + " <" + srcFile + ">";
                        throw new BPATFileCopyException(srcFile, aex1);
                    }

                }
                if (recursive)
                    copyCount += BPATUtil.RecurseDirectories(srcPath, dstPath, ProcessDirectorys);
            }
            catch (BPATException bex)
            {
                // BPAT exceptions from the loop or the recursion are passed up as they are rather
                // than wrapped a second time.
                throw bex;
            }
            catch (Exception ex)
            {
                string err;
                err = BPATFileCopyException.MSG_STR + " < srcPath = " + srcPath + ">";
                throw new BPATFileCopyException(err, ex);
            }
            return (copyCount);
        }

        /// <summary>
        /// Matches the BPATUtil.ProcessDirectorys delegate so RecurseDirectories can call back into
        /// copyDirectory for each subdirectory.
        /// </summary>
        public static int ProcessDirectorys(string srcDir, string dstDir, bool recurse)
        {
            return copyDirectory(srcDir, dstDir, recurse);
        }
    }
}
