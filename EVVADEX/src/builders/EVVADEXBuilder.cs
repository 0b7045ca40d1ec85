/*
 * Base for builders that collect lines of text and put them in place of a token in an existing
 * file. Subclasses append lines with addString, replacementString joins them one per line, and
 * ProcessFile loads the whole file into memory, replaces every occurrence of the token and
 * rewrites it. OpenFile must run before ReplaceInFile and CloseFile, since both work on the buffer
 * and path it stores, and CloseFile clears them again.
 */
using System;
using System.Collections.Generic;

using System.Text;
using System.IO;

#pragma warning disable 1591

namespace EVVADEX.builders
{
  internal abstract class EVVADEXBuilder : IDisposable
  {
    protected List<string> xmlStrs = new List<string>();
    protected string targetToken = string.Empty;
    /// <summary>
    /// Buffer and path of the open file; both are null before OpenFile and after CloseFile.
    /// </summary>
    private StringBuilder oFile = null;
    private string oName = null;

    protected EVVADEXBuilder(string token)
    {
      targetToken = token;
    }
    protected void addString(string target)
    {
      xmlStrs.Add(target);
    }
        
    /// <summary>
    /// For the easy case.  Can be overriden for more complicated things
    /// </summary>
    protected virtual string replacementString()
    {
      // With lines "a" and "b" the result is "a", newline, "b", newline, so the text ends in a
      // line break.
      StringBuilder s = new StringBuilder();
      foreach (string str in xmlStrs)
      {
        s.AppendLine(str);
      }
      return s.ToString();
    }

    internal virtual void ProcessFile(string inFilename)
    {
      openAndReplace(inFilename);
      CloseFile();
    }

    protected void openAndReplace(string inFilename)
    {
      // Debug.Assert runs only in debug builds; in other builds an empty token reaches
      // StringBuilder.Replace, which throws ArgumentException.
      System.Diagnostics.Debug.Assert(targetToken.Length != 0);
     
      OpenFile(inFilename);
      ReplaceInFile(targetToken, replacementString());
    }

    protected void OpenFile(string pathname)
    {
      oFile = LoadFileAsString(pathname);
      oName = pathname;
    }

    protected void ReplaceInFile(string target,string replacement)
    {
      // Replace swaps every occurrence, and leaves the buffer as it was when the target is absent.
      oFile.Replace(target,replacement);
    }

    protected void CloseFile()
    {
      WriteFileFromString(oName,oFile);
      oFile = null;
      oName = null;
    }
        
    private StringBuilder LoadFileAsString(string pathname)
    {
      StringBuilder contents = null;
      StreamReader reader = null;
      try
      {
        reader = new StreamReader(pathname);
        contents = new StringBuilder(reader.ReadToEnd());
        reader.Close();
      }
      catch (Exception e)
      {
        if (null != reader)
          reader.Dispose();
        if(null != contents)
          contents = null;
        throw e;
      }
      return contents;
    }

    private void WriteFileFromString(string pathname, StringBuilder newContents)
    {
      StreamWriter writer = null;
      try
      {
        // File.CreateText truncates an existing file, so the file's whole text is rewritten from
        // the buffer.
        writer = File.CreateText(pathname);
        writer.Write(newContents.ToString());
        writer.Close();
      }
      catch (Exception e)
      {
        if (null != writer)
          writer.Dispose();
        throw e;
      }
    }

    #region IDisposable Members

    public virtual void Dispose()
    {
    }

    #endregion
  }
}
#pragma warning restore 1591
