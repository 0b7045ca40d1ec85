/*
 * Maps each template file name to the place it is copied to in a generated package and to the kind
 * of manifest entry it gets, and copies the template folder across. The constructor records the
 * source and destination folders and fills two dictionaries keyed by bare file name. One
 * dictionary holds destination paths and the other holds manifestType values, and addFileCopyEntry
 * fills both so their keys match. CopyAllPackageFiles and the DestPathname properties read the
 * path map. GetManifestType reads the type map and falls back to rules on the file extension, and
 * the Resolved properties expose the project-specific names worked out while the maps were filled.
 */
namespace EVVADEX
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.IO;
    
    using EVVADEX.config;

    /// <summary>
    /// An instance is ready to use once constructed, with no separate setup call, because the
    /// constructor fills both maps.
    /// </summary>
    internal class EVVADEXContentMgr
    {
        
        /// <summary>
        /// Copied from EVVADEXDefaults once, when the type initializes, and shared by every
        /// instance; the name properties below return them unchanged.
        /// </summary>
        private static string defaultManifestFileName = EVVADEXDefaults.ManifestFileName;
        private static string defaultCommandsFileName = EVVADEXDefaults.CommandsFileName;
        private static string defaultEntityFileName = EVVADEXDefaults.EntityFileName;
        private static string defaultFeedsFileName = EVVADEXDefaults.FeedsFileName;
        private static string defaultWorkflowFileName = EVVADEXDefaults.WorkflowFileName;
        private static string defaultWorkflowOverviewFileName = EVVADEXDefaults.WorkflowOverviewFileName;
        private static string defaultProjectFileName = EVVADEXDefaults.ProjectFileName;
        private static string defaultProjectContextFileName = EVVADEXDefaults.ProjectContextFileName;
        private static string defaultViewpointsFileName = EVVADEXDefaults.ViewpointsFileName;
        private static string defaultResourcesFileName = EVVADEXDefaults.ResourcesFileName;
        private static string defaultCustomActionsFileName = EVVADEXDefaults.CustomActionsFileName;

        /// <summary>
        /// Maps a bare template file name to its full destination path. The default comparer is
        /// case-sensitive, so a source file whose name differs from a registered one only in case
        /// is not found.
        /// </summary>
        private Dictionary<string, String> fileCopyList = new Dictionary<string, string>();
        /// <summary>
        /// Has the same keys as fileCopyList and gives the manifest kind for each registered file.
        /// </summary>
        private Dictionary<string, manifestType> fileManifestTypeList = new Dictionary<string, manifestType>();
        /// <summary>
        /// Set by the constructor; CopyAllPackageFiles copies the files directly inside this
        /// folder.
        /// </summary>
        private string template_src_dir = null;
        private string dest_package_dir = null;
        /// <summary>
        /// These four fields hold the bare project-specific names built by populateFileCopyList,
        /// e.g. "Sales.csproj". The constructor always fills them.
        /// </summary>
        private string proj_filename = null;
        private string workflow_filename = null;
        private string workflow_overview_filename = null;
        private string viewpoints_filename = null;
        
        internal EVVADEXContentMgr (string srcPath, string destPath, EVVADEXConfigClass config)
        {
            template_src_dir = srcPath;
            dest_package_dir = destPath;

            // Must run after both folder fields are set, because every destination path is
            // combined from dest_package_dir.
            populateFileCopyList(config);
        }

        /// <summary>
        /// Writes to both dictionaries together so their key sets stay equal. Dictionary.Add throws
        /// ArgumentException on a repeated name, so each template file can be registered only once.
        /// </summary>
        private void addFileCopyEntry(string filename, string destPathname, manifestType type)
        {
            fileCopyList.Add(filename, destPathname);
            fileManifestTypeList.Add(filename, type);
        }

        /// <summary>
        /// The project and context files go to the user template folder; all others go to the
        /// package folder. Names are built from the project name, e.g. project "Sales" turns
        /// "project.workflow.txt" into "Sales.workflow.txt" and "EVVADEX_template.csproj" into
        /// "Sales.csproj".
        /// </summary>
        private void populateFileCopyList(EVVADEXConfigClass config)
        {
            // Fixed-name files keep their template name at the destination. The manifest, entity,
            // context and project files are marked exclude, so GetManifestType reports them that
            // way.
            addFileCopyEntry(ManifestFileName,              Path.Combine(dest_package_dir, ManifestFileName),        manifestType.exclude);
            addFileCopyEntry(CommandsFileName,              Path.Combine(dest_package_dir, CommandsFileName),        manifestType.command);
            addFileCopyEntry(EntityFileName,                Path.Combine(dest_package_dir, EntityFileName),          manifestType.exclude);
            addFileCopyEntry(FeedsFileName,                 Path.Combine(dest_package_dir, FeedsFileName),           manifestType.feed);
            addFileCopyEntry(ResourcesFileName,             Path.Combine(dest_package_dir, ResourcesFileName),       manifestType.resource);
            addFileCopyEntry(CustomActionsFileName,         Path.Combine(dest_package_dir, CustomActionsFileName),   manifestType.customaction);
            addFileCopyEntry(ProjectContextFileName,        Path.Combine(config.UserTemplateDir, ProjectContextFileName),    manifestType.exclude);

            // One StringBuilder is reused for every renamed file, and each block clears it with
            // Remove before appending the next template name. StringBuilder.Replace is
            // case-sensitive and replaces every occurrence of the token, so a token appearing
            // twice in a name would be swapped twice.
            StringBuilder newName = new StringBuilder(ProjectFileName);
            newName.Replace(EVVADEXDefaults.ProjectReplacementToken, config.ProjectName);
           
            addFileCopyEntry(ProjectFileName,               Path.Combine(config.UserTemplateDir, newName.ToString()),        manifestType.exclude);
            proj_filename = newName.ToString();

            newName.Remove(0, newName.Length);
            newName.Append(WorkflowFileName);
            newName.Replace(EVVADEXDefaults.WorkflowReplacementToken, config.ProjectName);
           
            // The key stays the template name "project.workflow.txt" while the destination carries
            // the project name, so lookups by template name still work after renaming.
            addFileCopyEntry(WorkflowFileName,              Path.Combine(dest_package_dir, newName.ToString()),        manifestType.content);
            workflow_filename = newName.ToString();

            newName.Remove(0, newName.Length);
            newName.Append (WorkflowOverviewFileName);
            newName.Replace(EVVADEXDefaults.WorkflowReplacementToken, config.ProjectName);
          
            // Uses the same token as the workflow file, so with project "Sales" the name
            // "project.workflow.mht" becomes "Sales.workflow.mht".
            addFileCopyEntry(WorkflowOverviewFileName,      Path.Combine(dest_package_dir, newName.ToString()), manifestType.content);
            workflow_overview_filename = newName.ToString();

            newName.Remove(0, newName.Length);
            newName.Append(ViewpointsFileName);
            // ViewpointsReplacementToken has the same value as WorkflowReplacementToken, so
            // "project.viewpoints.txt" becomes e.g. "Sales.viewpoints.txt".
            newName.Replace(EVVADEXDefaults.ViewpointsReplacementToken, config.ProjectName);
           
            addFileCopyEntry(ViewpointsFileName,            Path.Combine(dest_package_dir, newName.ToString()),      manifestType.content);
            viewpoints_filename = newName.ToString();
        }

        /// <summary>
        /// Copies each file directly in template_src_dir to its registered destination, overwriting
        /// existing files, and returns how many were copied. GetFiles is called without a search
        /// option, so subfolders are not copied. An unregistered name makes the dictionary indexer
        /// throw KeyNotFoundException, and the files copied before it stay written.
        /// </summary>
        internal int CopyAllPackageFiles()
        {
            int fileCount = 0;
            string []fileList = Directory.GetFiles (template_src_dir);
           
            string destPathname = null;            

            foreach (string fname in fileList)
            {
               string nakedfile = Path.GetFileName(fname);
               // Debug.Assert, and the TryGetValue call inside it, runs only in debug builds. In
               // release builds the indexer on the next line is the only lookup.
               System.Diagnostics.Debug.Assert( fileCopyList.TryGetValue( nakedfile, out destPathname ));

               File.Copy(fname, fileCopyList[nakedfile], true );

                fileCount++;
            }

            return fileCount;
        }

        /// <summary>
        /// Registered names keep their mapped kind. An unregistered .dll is a plugin when its name
        /// starts with the project prefix and a dot, otherwise a plugin library. Anything else
        /// counts as content.
        /// </summary>
        internal manifestType GetManifestType( string filename, string projectPrefix)
        {
            manifestType type = manifestType.content;
            
            string nakedfile = Path.GetFileName(filename);

            // The registered-name lookup is case-sensitive, but the .dll checks use ToLower. So
            // "manifest.xml" is not matched to the registered "Manifest.xml" and falls through to
            // content.
            if ( fileManifestTypeList.ContainsKey(nakedfile))
            {
               type = fileManifestTypeList[nakedfile];
            }
           else if (nakedfile.ToLower().EndsWith (".dll")) 
            {
                // Compares against the bare name, so a path with a folder part matches too.
                if ( nakedfile.ToLower().StartsWith(projectPrefix.ToLower() + ".") )
                type = manifestType.plugin;
                else
                    type = manifestType.pluginlib;
            }

            // Examples with projectPrefix "Sales": "Sales.Tools.dll" gives plugin,
            // "SalesTools.dll" and "Helper.DLL" give pluginlib, and "Commands.xml" gives command.
            // A null projectPrefix throws only when the name reaches the .dll branch.
            return type;
        }

        /// <summary>
        /// Only command, resource and feed get text from EVVADEXDefaults. Every other kind returns
        /// string.Empty, including customaction and contentdir, which have no case here.
        /// </summary>
        internal string GetDefaultDescriptionByType( manifestType type)
        {
            string description = string.Empty;

            switch (type)
            {
                case manifestType.command:
                    description = EVVADEXDefaults.CommandsFileDescription;
                    break;

                case manifestType.resource:
                    description = EVVADEXDefaults.ResourcesFileDescription;
                    break;

                case manifestType.content:
                    break;

                case manifestType.feed:
                    description = EVVADEXDefaults.FeedsFileDescription;
                    break;

                case manifestType.exclude:
                    break;

                case manifestType.context:
                case manifestType.plugin:
                case manifestType.pluginlib:
                    break;
            }

            return description;
        }

        /// <summary>
        /// Each name property returns the shared static default, which is the same for every
        /// instance and does not depend on the project name; the Resolved properties hold the
        /// renamed forms.
        /// </summary>
        internal string ManifestFileName
        {
            get
            {
                return defaultManifestFileName;
            }
        }

        internal string CommandsFileName
        {
            get
            {
                return defaultCommandsFileName;
            }
        }

        internal string EntityFileName
        {
            get
            {
                return defaultEntityFileName;
            }
        }

        internal string FeedsFileName
        {
            get
            {
                return defaultFeedsFileName;
            }
        }

        internal string WorkflowFileName
        {
            get
            {
                return defaultWorkflowFileName;
            }
        }
        internal string WorkflowOverviewFileName
        {
            get
            {
                return defaultWorkflowOverviewFileName;
            }
        }

        internal string ProjectFileName
        {
            get
            {
                return defaultProjectFileName;
            }
        }

        internal string ProjectContextFileName
        {
            get
            {
                return defaultProjectContextFileName;
            }
        }

        internal string ViewpointsFileName 
        {
            get
            {
                return defaultViewpointsFileName;
            }
        }

        internal string ResourcesFileName 
        {
            get
            {
                return defaultResourcesFileName;
            }
        }

        internal string CustomActionsFileName
        {
            get
            {
                return defaultCustomActionsFileName;
            }
        }

        /// <summary>
        /// Each DestPathname property looks up the registered destination by template name and
        /// combines it with dest_package_dir. The constructor registers every key used here, so the
        /// lookups always find an entry. Path.Combine returns its second argument unchanged when
        /// that argument is rooted.
        /// </summary>
        internal string ManifestDestPathname
        {
            get 
            { 
                return  Path.Combine (dest_package_dir , fileCopyList[EVVADEXContentMgr.defaultManifestFileName]); 
            }
        }

        internal string CommandsDestPathname
        {
            get 
            {  
                return Path.Combine (dest_package_dir , fileCopyList[EVVADEXContentMgr.defaultCommandsFileName]);
            }
        }

        internal string EntityDestPathname
        {
            get 
            { 
                return Path.Combine (dest_package_dir, fileCopyList[EVVADEXContentMgr.defaultEntityFileName]);
            }
        }

        internal string FeedsDestPathname
        {
            get
            {
                return Path.Combine(dest_package_dir, fileCopyList[EVVADEXContentMgr.defaultFeedsFileName]);
            }
        }

        internal string WorkflowDestPathname
        {
            get
            { 
                return Path.Combine (dest_package_dir, fileCopyList[WorkflowFileName]);
            }
        }

        internal string ProjectDestPathname
        {
            get 
            { 
                // The project and context entries were registered under config.UserTemplateDir.
                // When that stored path is rooted, the result points into the user template folder
                // rather than dest_package_dir.
                return Path.Combine (dest_package_dir, fileCopyList[ProjectFileName]);
            }
        }

        internal string ProjectContextDestPathname
        {
            get 
            { 
                return Path.Combine (dest_package_dir, fileCopyList[EVVADEXContentMgr.defaultProjectContextFileName]);
            }
        }

        internal string ViewpointsDestPathname
        {
            get 
            { 
                return Path.Combine (dest_package_dir, fileCopyList[ViewpointsFileName]);
            }
        }

        internal string ResourcesDestPathname
        {
            get
            {
                return Path.Combine(dest_package_dir, fileCopyList[ResourcesFileName]);
            }
        }

        internal string CustomActionsDestPathname
        {
            get
            {
                return Path.Combine(dest_package_dir, fileCopyList[EVVADEXContentMgr.defaultCustomActionsFileName]);
            }
        }


        /// <summary>
        /// Bare names with the project name substituted, set by populateFileCopyList, with no
        /// folder part.
        /// </summary>
        internal string ResolvedProjFilename
        {
            get
            {
                return proj_filename;
            }
        }
       
        internal string ResolvedWorkflowFilename
        {
            get
            {
                return workflow_filename;
            }
        }

        internal string ResolvedWorkflowOverviewFilename
        {
            get
            {
                return workflow_overview_filename;
            }
        }

        internal string ResolvedViewpointsFilename
        {
            get
            {
                return viewpoints_filename;
            }
        }

        /// <summary>
        /// A fixed name from EVVADEXDefaults that does not depend on the project name.
        /// </summary>
        internal string ProcessingErrorFlagFile
        {
            get
            {
                return EVVADEXDefaults.PackageErrorFilename;
            }
        }

        /// <summary>
        /// ManifestBuilder.AddByType turns each kind into an entry, except exclude and context,
        /// which add nothing. GetManifestType never returns context or contentdir.
        /// </summary>
        internal enum manifestType
        {
            exclude,
            content,
            command,
            context,
            plugin,
            pluginlib,
            feed,
            resource,
            customaction,
            contentdir
        }

    }
}
