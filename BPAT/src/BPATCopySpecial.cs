using System;
using System.IO;

namespace BPAT
{
    /// <summary>
    /// A "special copy" is a like a bulk move in which there is a single & unvarying src path and a single unvarying
    /// destination path. The files in the source path are bulk moved to the destination path.
    /// 
    /// The "special copy" occurs after the regular bulk "Copy" operation. It handles the copying of files which
    /// come from path which have "special" meanings.
    /// 
    /// The CopySpeical map allows the files from the special locations to be copied to the destination
    /// path for the whole operation, where there can be some specialized processing going on, such as
    /// in the case of coping step workflow files...
    /// </summary>
    internal class BPATCopySpecial
    {


        public BPATCopySpecial(BPATCopySpecialMap map)
        {
            _Map = map;
        }

        /// <summary>
        /// The special copy maps are specified to handle files that are not handled by the
        /// main copy map.
        /// 
        /// Specifically...
        /// (1) The workflow text files are copied together with the files they link to.
        /// (2) A source path marked special (e.g. "config" or "htmlroot") is resolved to the
        /// real directory, and each file's destination is taken relative to the destination root.
        /// In this way, wherever the HTML deploy structure goes, things get placed properly.
        /// </summary>
        /// <returns></returns>

        public void ProcessCopy()
        {
            string srcRoot = _Map.baseDirs.source;
            string dstRoot = _Map.baseDirs.dest;
            string srcPath = null;
            // Every entry's destination is relative to the single destination root, never to its
            // source path.
            string dstPath = dstRoot;
            String fSrc = null;
            String fDst = null;

            System.Diagnostics.Debug.Assert(Directory.Exists(dstPath));

            foreach(BPATCopySpecialMapSource source in _Map.source)
            {
                // Special names go through BPATMain.ResolveSpecialPath. An unknown name resolves
                // to null there outside debug builds, and Path.Combine below then throws
                // ArgumentNullException. Other paths are relative to the source root.
                srcPath = source.special ? BPATMain.ResolveSpecialPath(source.path) : Path.Combine(srcRoot, source.path);
                
                foreach(BPATCopySpecialMapSourceFile f in source.file)
                {
                    fSrc = Path.Combine(srcPath, f.name);
                    fDst = Path.Combine(dstPath, f.dest);

                    if (!f.isDir)
                    {
                        processFile(fSrc, fDst, f);
                    }
                    else
                    {
                        // Directory entries are expected only under special sources.
                        System.Diagnostics.Debug.Assert(source.special);
                        processDir(fSrc, fDst, f);
                    }
                }
            }
        }

        private BPATCopySpecialMap _Map
        {
            get { return _map; }
            set { _map = value; }
        }
        private BPATCopySpecialMap _map = null;


        /// <summary>
        /// A missing optional file is skipped without any message; only files marked required stop
        /// the run. BPATUtil.CheckCreateDir is applied to the destination before dispatch.
        /// </summary>
        private void processFile(string srcPName, string dstPath, BPATCopySpecialMapSourceFile f)
        {
            String msg;

            if (File.Exists(srcPName))
            {
                BPATUtil.CheckCreateDir(dstPath);
                dispatchFile(srcPName, dstPath,f);
            }
            else if (f.required)
            {
                msg = BPATMissingFileException.MSG_STR + " <" + srcPName + ">";
                throw new BPATMissingFileException(msg, null);
            }
        }

        private void processDir(string srcPath, string dstPath,BPATCopySpecialMapSourceFile f)
        {
            String msg;

            if (Directory.Exists(srcPath))
            {
                BPATUtil.CheckCreateDir(dstPath);
                dispatchDir(srcPath, dstPath, f);
            }
            else if (f.required)
            {
                msg = BPATMissingFileException.MSG_STR + " <" + srcPath + ">";
                throw new BPATMissingFileException(msg, null);
            }
        }

        /// <summary>
        /// The method processes special means how to move the file as indicated by "token"
        /// - "wkflow": a workflow file which is copied together with the files it links to.
        /// </summary>
        /// <param name="srcPName"></param>
        /// <param name="dstPath"></param>
        /// <returns></returns>
        private void dispatchFile(string srcPName, string dstPath,BPATCopySpecialMapSourceFile f)
        {
            // Any token other than "wkflow", including none, takes the plain copy.
            switch(f.token)
            {
                case BPATstr.SPECIAL_token_workflow:
                    BPATWorkflow.ProcessWorkflowTxt(srcPName, dstPath);
                    break;
                default:
                    processFileDefault(srcPName, dstPath, f);
                    break;
            }


        }

        /// <summary>
        /// When rename is set it replaces the file name. File.Copy does not overwrite, so an
        /// existing destination file raises BPATFileCopyException.
        /// </summary>
        private void processFileDefault(string srcPName, string dstPath, BPATCopySpecialMapSourceFile f)
        {
            String fileName = (string.IsNullOrEmpty(f.rename)) ? Path.GetFileName(srcPName) : f.rename;
            try
            {
                File.Copy(srcPName, Path.Combine(dstPath, fileName));
            }
            catch (Exception e)
            {
                string msg = BPATFileCopyException.MSG_STR + " <" + srcPName + " -> " + Path.Combine(dstPath, fileName) + ">";
                throw new BPATFileCopyException(msg, e);
            }
        }


        private void dispatchDir(string srcPName, string dstPath, BPATCopySpecialMapSourceFile f)
        {
            switch (f.token)
            {
                default:
                    processDirDefault(srcPName, dstPath, f);
                    break;
            }
           

        }

    
        private void processDirDefault(string srcPath, string dstPath, BPATCopySpecialMapSourceFile f)
        {
            BPATCopy.ProcessOneCopyMap(srcPath, dstPath, true, true, false);
        }
    }
}
