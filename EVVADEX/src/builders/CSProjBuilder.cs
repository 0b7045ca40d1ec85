/*
 * Builds an ItemGroup of None items and writes it into a project file in place of a placeholder
 * comment, then replaces a second placeholder with a ProjectExtensions block holding the startup
 * GUID. The constructor opens the group, AddContent adds one item per name, and ProcessFile closes
 * the group before writing, so all AddContent calls must come before ProcessFile.
 */
using System;
using System.Text;

#pragma warning disable 1591

namespace EVVADEX.builders
{
  internal class CSProjBuilder : EVVADEXBuilder
  {
    static string preamble =  "\t<ItemGroup>";
    /// <summary>
    /// $$FILEPATH$$ is swapped for the name given to AddContent, e.g. "a.txt" becomes &lt;None
    /// Include="a.txt" /&gt;.
    /// </summary>
    static string template =  "\t\t<None Include=\"$$FILEPATH$$\" />";
    static string token_default = "<!-- $$ITEMGROUP$$ -->";
    static string epilog =  "\t</ItemGroup>";

    string startupGUID = string.Empty;

    internal CSProjBuilder() : base(token_default)
    {
      addString(preamble);
    }

    internal void SetStartupGUID(string guid)
    {
      startupGUID = guid;
    }

    internal void AddContent(string name)
    {
      StringBuilder filepath = new StringBuilder(template);
      if ((null == name) || (name.Length == 0))
        throw new Exception("No filename  specified");
      filepath.Replace("$$FILEPATH$$",name);
      addString(filepath.ToString());
    }

    internal override void ProcessFile(string inFilename)
    {
      addString(epilog);
      base.ProcessFile(inFilename);

      // Now the GUID
      OpenFile(inFilename);
      ReplaceInFile("<!-- $$STARTUPGUID$$ -->","<ProjectExtensions>\r\n"+
	      "  <VisualStudio>\r\n" +
	      "      <UserProperties BPMStartupGUID=\"" + startupGUID + "\" />\r\n" +
	      "    </VisualStudio>\r\n" +
	      "  </ProjectExtensions>\r\n");
      CloseFile();
    }
  }
}
#pragma warning restore 1591
