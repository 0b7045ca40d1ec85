/*
 * Shared file-system helpers. They create a folder and wrap any failure in a BPAT exception, and
 * mirror a source folder tree under a destination while a callback processes each subfolder. They
 * also read a whole file into a string, work out a relative path from a common prefix, and compose
 * sub-index page names. RecurseDirectories calls CheckCreateDir so that each mirrored folder
 * exists before its callback runs.
 */
using System;
using System.Text;
using System.IO;

/* ************************************************ */

namespace BPAT
  {
    internal static class BPATUtil
      {
        /* ******************************************** */

        internal static void CheckCreateDir(
          string dir)
          {

            // An existing directory is left alone; any failure, such as an invalid path, becomes a
            // BPATCreateDirException carrying the path.
            try
              {
                // Determine whether the directory exists.
                if (!System.IO.Directory.Exists(dir))
                  {
                    System.IO.Directory.CreateDirectory(dir);
                  }
              }
            catch (Exception ex)
              {
                String message = BPATCreateDirException.MSG_STR + " <" + dir + ">";
                throw new BPATCreateDirException(message, ex);
              }
          }

        /* ******************************************** */

        internal delegate int ProcessDirectorys(string srcDir, string dstDir, bool recurse);
        internal static int RecurseDirectories(
          string srcPath,
          string dstPath,
          ProcessDirectorys handler)
          {
            int ran = 0;
            // This is the prefix length to cut from each found folder, including the separator
            // after the source path. With srcPath C:\in (length 5) it becomes 6, so C:\in\a\b maps
            // to dstPath\a\b. An empty srcPath throws at the index check.
            int lenSrcPath = srcPath.Length;

            if (srcPath[lenSrcPath - 1] != Path.DirectorySeparatorChar)
              lenSrcPath++;

            // Every nested folder is listed at once, so the handler is called with recurse false
            // and no folder is visited twice; the root itself is not passed to the handler.
            string[] dirsFound = System.IO.Directory.GetDirectories(srcPath, "*", System.IO.SearchOption.AllDirectories);
            for (int i = 0; i < dirsFound.Length; i++)
              {
                String srcSubDir = dirsFound[i];
                String dir = System.IO.Path.Combine(dstPath, srcSubDir.Substring(lenSrcPath));

                // Check the dest dir and make it if necessary
                BPATUtil.CheckCreateDir(dir);

                // We don't want to preserve any directory structures that exist
                ran += handler(srcSubDir, dir, false);

              }

            return ran;
          }


        /* ******************************************** */

        internal static string LoadFileAsString(
          string fileName)
          {
            // Reads with StreamReader defaults, which detect a byte-order mark and otherwise use
            // UTF-8; the reader is closed even if reading throws.
            string outS = "";

            StreamReader sReader = null;
            try
              {
                sReader = new StreamReader(fileName);
                outS = sReader.ReadToEnd();
              }
            finally
              {
                if (null != sReader) sReader.Close();
              }

            return outS;
          }


        /* ******************************************** */

        internal static string GetRelativePath(
          string target,
          string start)
          {
            // The common prefix is counted character by character, then cut back to its last
            // separator unless the two paths are the same, so it never ends inside a folder name. For
            // target "C:\p\code\src" and start "C:\p\html\sub", the shared part is "C:\p\", which
            // leaves "code\src" and "html\sub". The result is "..\..\code\src".
            string answer = null;
            StringBuilder sb = new StringBuilder();

            // Find the number of directories that match
            int iCount = CountMatch(target, start);
            if (iCount < target.Length || iCount < start.Length)
              iCount = target.Substring(0, iCount).LastIndexOf(Path.DirectorySeparatorChar) + 1;

            String a = String.Empty, b = String.Empty;
            if (iCount < target.Length) a = target.Substring(iCount);
            if (iCount < start.Length) b = start.Substring(iCount);

            //  Create the relative path
            int idx = 0;
            // One ..\ is added for each separator in b that has more text after it, and one more
            // is added below for the last segment. A trailing separator is not counted, so
            // html\sub and html\sub\ both give ..\..\.
            while (-1 != (idx = b.IndexOf(Path.DirectorySeparatorChar, idx))
             && (++idx) < b.Length)
              sb.Append(@"..\");

            if (0 < b.Length)
              sb.Append(@"..\");

            // Equal paths leave both remainders empty, so the result is an empty string.
            answer = Path.Combine(sb.ToString(), a);

            return answer;
          }

        /* ******************************************** */

        internal static int CountMatch(
          string str1,
          string str2)
          {
            // Counts identical leading characters, case-sensitively, up to the shorter length;
            // C:\p\code and C:\p\html give 5.
            int iMaxLen = 0;
            char[] cs1 = str1.ToCharArray();
            char[] cs2 = str2.ToCharArray();
            int lLen = str1.Length > str2.Length ? str2.Length : str1.Length;
            for (int i = 0; 0 < lLen; lLen--, i++)
              {

                if (cs1[i] != cs2[i])
                  {
                    break;
                  }
                else
                  {
                    iMaxLen++;
                  }
              }


            return iMaxLen;
          }

        /* ******************************************** */

        internal static string GetSubName(
          string baseName,
          string idxPath)
          {
            // For base name guide and folder C:\x\media, this gives guide, then the separator
            // string, then media.html.
            string answer = baseName + BPATstr.SUB_sep + Path.GetFileName(idxPath) + ".html";
            return answer;
          }

        /* ******************************************** */
        /* ******************************************** */

        internal static bool IsUrl(string target)
          {
            // Any string starting with http in any letter case counts, so https matches too.
            bool answer = target.StartsWith("http", StringComparison.OrdinalIgnoreCase);
            return answer;
          }

      }// BPATUtil

  }// BPAT NS
