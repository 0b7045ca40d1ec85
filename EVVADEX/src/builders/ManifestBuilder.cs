/*
 * Builds the file entries of a package manifest and writes them into comment placeholders in a
 * manifest file. AddByType fills in default values and routes each file to a helper by its
 * manifestType. Content and contentdir entries go to the base builder through addString, while
 * command, feed, custom action and resource entries are each kept in one field. Plugin entries
 * build up a single text block. ProcessFile opens the file through the base builder, puts those
 * fields in place of their placeholders and closes it, so every AddByType call must come before
 * it.
 */
namespace EVVADEX.builders
{
    using System;
    using System.Text;

    /// <summary>
    /// This hierarchically densifys the manifest of package 
    /// contents to contain an containmentype tags
    ///
    /// 
    /// </summary>   

    internal class ManifestBuilder : EVVADEXBuilder
    {
        /// <summary>
        /// Values are inserted without XML escaping, unlike in EntityBuilder, so they must not
        /// contain quotes, &amp; or &lt;.
        /// </summary>
        private static string template = "<file name=\"$$FILENAME$$\" version=\"$$VERSION$$\" friendlyName=\"$$FNAME$$\" description=\"$$DESC$$\" type=\"$$TYPE$$\"   />";
        private static string version_default = EVVADEXDefaults.ContentVersion;
        private static string token_default = "<!-- $$CONTENT$$ -->";

        /// <summary>
        /// Plugin entries carry only the file name; their other attributes are written empty.
        /// </summary>
        private static string pluginTemplate = "  <file name=\"$$FILENAME$$\"  type=\"extension\"  friendlyName=\"\" description=\"\" version=\"\"  />";
        private static string pluginLibTemplate = "  <file name=\"$$FILENAME$$\"  type=\"extlib\"  friendlyName=\"\" description=\"\" version=\"\"  />";

        /// <summary>
        /// Each single-entry field is overwritten by the next file of its kind, so only the last
        /// command, feed, custom action or resource file reaches the manifest. pluginStr appends
        /// instead.
        /// </summary>
        private string commandStr = null;
        private string feedStr = null;
        private string pluginStr = null;
        private string customActionStr = null;
        private string resourceStr = null;


        internal ManifestBuilder()
            : base(token_default)
        {
        }

        /// <summary>
        /// Example: AddByType("Guide.htm", null, "", null, content) writes name "Guide.htm",
        /// version "1.0", friendlyName "Guide.htm", description "" and type "content".
        /// </summary>
        internal void AddByType(string filename, string version, string friendly, string description, EVVADEXContentMgr.manifestType mType)
        {
            if (filename == null || filename.Length == 0) 
                throw new Exception ( "No content filename specified");

            if (version == null || version.Length == 0) 
                version = version_default;

            if (friendly == null || friendly.Length == 0)
                friendly = filename;

            if (description == null || description.Length == 0)
                description = string.Empty;

            switch (mType)
            {
                case EVVADEXContentMgr.manifestType.customaction:
                    AddCustomAction(filename, version, friendly, description);
                    break;

                case EVVADEXContentMgr.manifestType.resource:
                     AddResource(filename, version, friendly, description);
                    break;

                case EVVADEXContentMgr.manifestType.command:
                    AddCommand(filename, version, friendly, description);
                    break;

                case EVVADEXContentMgr.manifestType.content:
                    AddContent(filename, version, friendly, description, "content");
                    break;

                case EVVADEXContentMgr.manifestType.contentdir:
                    AddContent(filename, version, friendly, description, "contentdir");
                    break;

                case EVVADEXContentMgr.manifestType.feed:
                    AddFeed(filename, version, friendly, description);
                    break;

                // exclude and context add no entry at all.
                case EVVADEXContentMgr.manifestType.exclude:
                    break;

                case EVVADEXContentMgr.manifestType.plugin:
                    AddPlugin(filename);
                    break;

                case EVVADEXContentMgr.manifestType.pluginlib:
                    AddPluginLib(filename);
                    break;

                case EVVADEXContentMgr.manifestType.context:
                    break;
            }
        }


        private void AddPluginLib(string filename)
        {
            StringBuilder newFileEntry = new StringBuilder(pluginLibTemplate);

            newFileEntry.Replace("$$FILENAME$$", filename);
            // Each plugin line ends in CRLF so several entries stack on separate lines. Appending
            // to a null pluginStr starts from empty, because C# string concatenation treats null
            // as empty.
            newFileEntry.Append("\r\n");

            pluginStr += newFileEntry.ToString();
        }


        private void AddPlugin(string filename)
        {
            StringBuilder newFileEntry = new StringBuilder(pluginTemplate);

            newFileEntry.Replace("$$FILENAME$$", filename);
            newFileEntry.Append("\r\n");

            pluginStr += newFileEntry.ToString();
        }


        /// <summary>
        /// type is the literal written into the entry, either "content" or "contentdir".
        /// </summary>
        private void AddContent(string filename, string version, string friendly, string description, string type)
        {
            StringBuilder newFileEntry = new StringBuilder(template);

            newFileEntry.Replace("$$FILENAME$$", filename);
            newFileEntry.Replace("$$VERSION$$", version);
            newFileEntry.Replace("$$FNAME$$", friendly);
            newFileEntry.Replace("$$DESC$$", description);
            newFileEntry.Replace("$$TYPE$$", type);
 
            addString(newFileEntry.ToString());
        }


        private void AddCustomAction(string filename, string version, string friendly, string description)
        {
            StringBuilder newFileEntry = new StringBuilder(template);

            newFileEntry.Replace("$$FILENAME$$", filename);
            newFileEntry.Replace("$$VERSION$$", version);
            newFileEntry.Replace("$$FNAME$$", friendly);
            newFileEntry.Replace("$$DESC$$", description);
            newFileEntry.Replace("$$TYPE$$", "customactions");

            customActionStr = newFileEntry.ToString();
        }

        private void AddCommand(string filename, string version, string friendly, string description)
        {
            StringBuilder newFileEntry = new StringBuilder(template);

            newFileEntry.Replace("$$FILENAME$$", filename);
            newFileEntry.Replace("$$VERSION$$", version);
            newFileEntry.Replace("$$FNAME$$", friendly);
            newFileEntry.Replace("$$DESC$$", description);
            newFileEntry.Replace("$$TYPE$$", "command");

            commandStr = newFileEntry.ToString();
        }

        private void AddFeed(string filename, string version, string friendly, string description)
        {
            StringBuilder newFileEntry = new StringBuilder(template);

            newFileEntry.Replace("$$FILENAME$$", filename);
            newFileEntry.Replace("$$VERSION$$", version);
            newFileEntry.Replace("$$FNAME$$", friendly);
            newFileEntry.Replace("$$DESC$$", description);
            newFileEntry.Replace("$$TYPE$$", "feed");

            feedStr = newFileEntry.ToString();
        }

        private void AddResource(string filename, string version, string friendly, string description)
        {
            StringBuilder newFileEntry = new StringBuilder(template);

            newFileEntry.Replace("$$FILENAME$$", filename);
            newFileEntry.Replace("$$VERSION$$", version);
            newFileEntry.Replace("$$FNAME$$", friendly);
            newFileEntry.Replace("$$DESC$$", description);
            newFileEntry.Replace("$$TYPE$$", "resource");

            resourceStr = newFileEntry.ToString();
        }

        /// <summary>
        /// The extensions, commands and feed placeholders are replaced every time, even when no
        /// entry of that kind was added and the field is still null. The custom action and resource
        /// placeholders are replaced only when their fields are set.
        /// </summary>
        internal void ProcessFile(string inFilename, EVVADEXContentMgr mgr)
        {
            openAndReplace(inFilename);

            ReplaceInFile("<!-- $$EXTENSIONS$$ -->", pluginStr);
            ReplaceInFile("<!-- $$COMMANDS$$ -->", commandStr);
            ReplaceInFile("<!-- $$FEED$$ -->", feedStr);

            if (customActionStr != null)
                ReplaceInFile("<!-- $$CUSTOMACTION$$ -->", customActionStr);

            if (resourceStr != null)
                ReplaceInFile("<!-- $$RESOURCES$$ -->", resourceStr);

            // CloseFile comes last, after every placeholder replacement.
            CloseFile();
        }



    }
}
