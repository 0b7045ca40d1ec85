/*
 * Converts MHT files found in mapped source folders into .html files under a destination tree,
 * using one shared BPATMht converter. ProcessConvert walks each map entry, skips entries whose
 * source folder is missing, and hands each remaining folder to processDirectory. processDirectory
 * converts the folder's top-level files, deletes the originals unless asked to keep them, and
 * then, when asked, visits every subfolder through BPATUtil.RecurseDirectories. ProcessMHT
 * converts a single file on its own. Failures are wrapped in BPATMhtConvertException with the path
 * involved, and the converter is released by Dispose or else by the finalizer.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using Word = Microsoft.Office.Interop.Word;

/* ************************************************ */

namespace BPAT
  {
    internal class BPATConvertMht : IDisposable
      {
        private BPATMhtConvertMap _map = null;
        private BPATMht _mhtMgr = null;

        /* ******************************************** */

        public BPATConvertMht(BPATMhtConvertMap map)
          {
            _Map = map;
            _MhtMgr = new BPATMht();
          }

        /* ******************************************** */

        ~BPATConvertMht()
          {
            // The finalizer passes false, so it does not call SuppressFinalize; any exception is
            // swallowed so finalization does not throw.
            try { Dispose(false); }
            catch { }
            return;
          }
        
        /* ******************************************** */

        public void ProcessConvert()
          {
            // Get the Base directories
            string baseSrcDir = _Map.baseDirs.source;
            string baseDestDir = _Map.baseDirs.dest;

            string srcDir = null;
            string destDir = null;

            // Make the dest. directory if it does not already exist
            BPATUtil.CheckCreateDir(baseDestDir);

            // In each entry, the deep flag turns on subfolder traversal and the keep flag leaves
            // the source .mht files in place.
            foreach (BPATMhtConvertMapMap maps in _Map.map)
              {
                // The assignment inside the test keeps srcDir for use in the body; an entry whose
                // source folder does not exist is skipped without any error.
                if (System.IO.Directory.Exists(srcDir = System.IO.Path.Combine(baseSrcDir, maps.source)))
                  {
                    // Check to see if dest dir is provided, otherwise use the source directory
                    string srcParam = (string.IsNullOrEmpty(maps.dest)) ? maps.source : maps.dest;

                    // Fix up the destination directory
                    BPATUtil.CheckCreateDir(destDir = System.IO.Path.Combine(baseDestDir, srcParam));

                    // Convert the MHT files into the destination directory
                    processDirectory(srcDir, destDir, maps.deep, maps.keep);
                  }
              }
          }

        /* ******************************************** */

        public string ProcessMHT(
          string srcFilePathname,
          string destPath)
          {
            string htmlPathname = null;

            try
              {
                BPATUtil.CheckCreateDir(destPath);
                // Unlike processDirectory, this path does not delete the source file.
                htmlPathname = _processMHT(srcFilePathname, destPath);
              }
            catch (Exception ex)
              {
                // Any failure, including failure to create the directory, is rewrapped with both
                // the source and the destination in the message.
                String message = BPATMhtConvertException.MSG_STR + " <" +
                  srcFilePathname + " -> " + destPath + ">";

                throw new BPATMhtConvertException(message, ex);
              }

            return htmlPathname;
          }

        /* ******************************************** */

        private int processDirectory(string srcPath, string dstPath, bool recursive, bool keep)
          {
            int filesConverted = 0;

            try
              {
                // Get a list of all files in the source dir
                string[] files = System.IO.Directory.GetFiles(srcPath, "*.mht");

                // Convert all files to HTML from MHT
                foreach (string file in files)
                  try
                    {
                      _processMHT(file, dstPath);

                      // A source file is deleted only after its conversion returned; a failed
                      // conversion leaves it in place and stops the rest of the folder.
                      if (!keep)
                        System.IO.File.Delete(file);

                      filesConverted++;
                    }
                  catch (Exception ex)
                    {
                      String message = BPATMhtConvertException.MSG_STR + " <" + file + ">";
                      throw new BPATMhtConvertException(message, ex);
                    }

                // Subfolders are handled after the top-level files. The callback signature carries
                // only a recurse flag, so the choice between the two callbacks is what carries the
                // keep setting into subfolders.
                if (recursive)
                  {
                    if (!keep)
                      {
                        filesConverted += BPATUtil.RecurseDirectories(
                         srcPath,
                         dstPath,
                         this.ProcessDirectorys);
                      }
                    else
                      {
                        filesConverted += BPATUtil.RecurseDirectories(
                         srcPath,
                         dstPath,
                         this.ProcessDirectorysKeep);
                      }
                  }

              }
            catch(BPATException ex) { throw ex; }
            catch (Exception ex)
              {
                // Other errors, such as listing a folder that does not exist, are wrapped with the
                // source path; BPAT exceptions raised by the steps above pass through unwrapped.
                String message = BPATMhtConvertException.MSG_STR + " < srcPath = " + srcPath + ">";
                throw new BPATMhtConvertException(message, ex);
              }

            return filesConverted;
          }

        /* ******************************************** */

        private string _processMHT(string srcFilePathname, string destPath)
          {

            // Build our Dest File Name [store in WF Dir NOT Embedded dir]
            string dstFileFilepath = Path.Combine(destPath, Path.GetFileNameWithoutExtension(srcFilePathname) + ".html");

            // Handle it        
            BPATMain.Logger.Log("Converting MHT file <" + srcFilePathname + ">");
            // The output keeps the source's base name in the destination folder: C:\in\a.mht with
            // destination C:\out becomes C:\out\a.html.
            _MhtMgr.Convert(srcFilePathname, dstFileFilepath);

            return dstFileFilepath;
          }

        /* ******************************************** */
        /* ******************************************** */
        /* ******************************************** */

        private BPATMhtConvertMap _Map
          {
            get { return _map; }
            set { _map = value; }
          }

        private BPATMht _MhtMgr
          {
            get { return _mhtMgr; }
            set { _mhtMgr = value; }
          }

        /* ******************************************** */

        public int ProcessDirectorys(
         string srcDir,
         string dstDir,
         bool recurse)
          {
            // Callback for RecurseDirectories in delete mode; the count it returns is added to the
            // caller's total.
            return processDirectory(srcDir, dstDir, recurse, false);
          }

        /* ******************************************** */

        public int ProcessDirectorysKeep(
          string srcDir,
          string dstDir,
          bool recurse)
          {
            return processDirectory(srcDir, dstDir, recurse, true);
          }


        public void Dispose()
          {
            Dispose(true);
          }

        protected void Dispose(bool disposing)
          {
            // The null check means that a second Dispose call, or the finalizer after an explicit
            // Dispose, finds the converter already released and does nothing.
            if (null != _MhtMgr)
            {
              _MhtMgr.Dispose();
              _MhtMgr = null;

              if (disposing) GC.SuppressFinalize(this);
            }
          }
      }
  }// BPAT
