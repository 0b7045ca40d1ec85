/*
 * Builds a deployable package from a project source folder. It loads the configuration, copies
 * template, plugin, content and property files into a package folder, and feeds configuration
 * entries to a set of builder objects. Each builder then writes its file, the manifest is signed,
 * and the package folder is zipped into both the destination and source folders. Run drives the
 * whole sequence: the private process steps only queue data into the builders and the param
 * object, so they must all come before the ProcessFile calls that write the files. State is shared
 * through instance fields (the builders, param, dontBuildProj, commandsData) and the static
 * config, which the constructor sets. A project template can also be zipped, from the template
 * folder or, for an auto template, from a sibling project folder whose csproj is rewritten without
 * a _bp suffix.
 */
using System;
using System.IO;
using EVVADEX.config;
using EVVADEX.builders;
using System.Collections;
using EVVADEX.param;

namespace EVVADEX
{
    /// <summary>
    /// Holds the state of one build: the builders accumulate entries during the process steps of
    /// Run and write them later, and Run's finally block disposes most of them whether the build
    /// succeeds or fails.
    /// </summary>
    public class EVVADEXClass
    {
        /// <summary>
        /// Source and destination folders given to the constructor; the config object receives the
        /// same two paths.
        /// </summary>
        private string user_src_dir = string.Empty;
        private string user_dest_dir = string.Empty;
        private string user_content_dir = string.Empty;
        private string user_project_dir = string.Empty;
        /// <summary>
        /// The package and template folders stay empty until Run copies them from config, so
        /// helpers that read these fields see empty strings if called before that point.
        /// </summary>
        private string user_package_dir = string.Empty;
        private string user_template_dir = string.Empty;

        /// <summary>
        /// The constructor reads this name once to load the configuration, so assigning it
        /// afterwards does not change the config already loaded.
        /// </summary>
        internal string ConfigName
        {
            get { return config_name; }
            set { config_name = value; }
        }
        /// <summary>
        /// Relative to the source folder: with a source folder S the configuration is read from
        /// S\Properties\Config.xml.
        /// </summary>
        private string config_name = Path.Combine("Properties", "Config.xml");
        /// <summary>
        /// Set by the constructor from the startup path plus the default template folder name, and
        /// handed to the content manager in Run.
        /// </summary>
        private string EVVADEX_template_dir = string.Empty;
        private string startupDir = string.Empty;
 

        /// <summary>
        /// Set from config.IsPrebuiltTemplate by processProjectDir and false until then; when true,
        /// Run skips writing the project file and zipping the template folder.
        /// </summary>
        private bool dontBuildProj = false;

        /// <summary>
        /// Assigned to the zip library's licenser before each block that creates an archive in Run,
        /// copyUserContent and BuildProjectZip.
        /// </summary>
        private const string ZipLicenseKey = "YOUR-XCEED-ZIP-LICENSE-KEY";

        /// <summary>
        /// Each builder only collects entries during the process steps and writes its file when Run
        /// calls its ProcessFile.
        /// </summary>
        CommandsBuilder     commands   = new CommandsBuilder();
        EntityBuilder       entity     = new EntityBuilder();
        FeedsBuilder        feeds      = new FeedsBuilder();
        ManifestBuilder     manifest   = new ManifestBuilder();
        WorkflowBuilder     workflow   = new WorkflowBuilder();
        ViewpointsBuilder   viewpoints = new ViewpointsBuilder();
        ResourcesBuilder    resources  = new ResourcesBuilder();
        CustomActionsBuilder customactions = new CustomActionsBuilder();
        CSProjBuilder       projfile    = new CSProjBuilder();
        /// <summary>
        /// Gathers the GUIDs, menus, resources and names that Run writes to the parameters file
        /// near the end, so every value has to be set before WriteParamFile.
        /// </summary>
        EVVADEXParamBuilder    param      = new EVVADEXParamBuilder();
        /// <summary>
        /// Maps a command name from the commands manifest to its remaining three fields joined with
        /// semicolons; filled by ProcessCommandsManifest.
        /// </summary>
        Hashtable           commandsData = new Hashtable();
        /// <summary>
        /// Receives the name of every file in the plugin folder, whether or not it is a DLL.
        /// </summary>
        ArrayList            pluginNames = new ArrayList();

        /// <summary>
        /// Shared by all instances and read directly by FindCommandGuid and
        /// ProcessCommandsManifest, while the other methods take a config parameter that shadows
        /// this field.
        /// </summary>
        public static EVVADEXConfigClass config = null;
        private static string   WorkflowGUID = string.Empty;
        private static string   FeedbackGUID = string.Empty;

        /// <summary>
        /// Only paths and the configuration are set up here; nothing is copied or written until
        /// Run.
        /// </summary>
        public EVVADEXClass(string startupPath, string srcDir, string destDir, EVVADEXLogger ourLogger)
        {
            EVVADEX_template_dir = Path.Combine(startupPath, EVVADEXDefaults.EVVADEXTemplateDir);
            startupDir        = startupPath;
            user_src_dir      = srcDir;
            user_dest_dir     = destDir;
            // config is static, so constructing another EVVADEXClass replaces it for every instance.
            config            = new EVVADEXConfigClass(Path.Combine(user_src_dir, ConfigName), user_src_dir, user_dest_dir, ourLogger);
        }


        /// <summary>
        /// Run that show must!
        /// </summary>
        /// <returns>Package Directory</returns>
        public string Run()
        {
            bool isUpdate = false;
            // The order is fixed. Files are copied first, then config lists are built from what
            // was copied, then the process steps queue data into the builders, then each builder
            // writes its file, and finally the manifest is signed and the package zipped. Moving a
            // step ahead of the one that feeds it leaves its data missing.
            try
            {
                #region Setting built-in package directories
                // These come from config rather than the constructor and must be set before the
                // content manager and the copy steps, which write into them.
                user_template_dir = config.UserTemplateDir;
                user_package_dir = config.UserPackageDir;
                #endregion

                #region project.workflow.xoml
                /*** This is a one off for got projects, because ideally, we should make
                    * one global content/workflow folder and leave all workflow files there,
                    * but the bri-node is UGLY for this, especially when it is dealing with broken
                    * file locks in 5.5-4.5.1
                    **/
                string srcWorkflow = Path.Combine(user_src_dir, @"..\..\project.workflow.xoml");// file name is hard coded
                // The workflow file is looked for two folders above the source folder, then three:
                // with a source folder a\b\c\d the candidates are a\b\project.workflow.xoml and
                // then a\project.workflow.xoml.
                if (!File.Exists(srcWorkflow))
                {
                    srcWorkflow = Path.Combine(user_src_dir, @"..\..\..\project.workflow.xoml");// file name is hard coded
                }
                // If neither candidate exists, nothing is copied and the build goes on with the
                // workflow content already present.
                if (File.Exists(srcWorkflow))
                {
                    // copy to our content so it is processed & included
                    string tWorkflow = Path.Combine(user_src_dir, @"content\workflow\project.workflow.xoml");// file name is hard coded
                    config.Log("Copying project.workflow.xoml to content\\workflow from: " + srcWorkflow);
                    // An existing file of the same name in content\workflow is overwritten.
                    File.Copy(srcWorkflow, tWorkflow, true /*ovewrite*/);
                }
                #endregion

                // Check if this is an update or a new bp
                isUpdate = config.IsUpdate;

                // CopyAllPackageFiles runs before copyUserContent. User files copied later with
                // overwrite replace same-named package files, while those copied without overwrite
                // make File.Copy throw.
                EVVADEXContentMgr manager = new EVVADEXContentMgr(EVVADEX_template_dir, user_package_dir, config);
                manager.CopyAllPackageFiles();

                // Copy all content for this project
                copyUserContent(config, manager);

                //
                // Generate Project file
                //
                processProjectDir(config, manager);

                //
                // Create lists of files identifying type.
                //
                config.BuildConfigLists(manager);

                // Process workflow files
                processWorkflow(config, manager);

                // Process commands files
                
                processCommands(config);

                // Process Instance declarations
                
                processEntitys(config);

                
                // Process Feeds files
                processFeeds(config);     

              
                // Must follow processCommands, because the Workflow and Feedback menus are added
                // only when processCommands has already stored those GUIDs in param.
                processUserMenusAndResourcesAndCustomActionsAndRelatedBlueprints(config);

                //
                // Create Manifest file
                //
                processManifest(config, manager);

                // In debug builds processParam asserts that Owner, project name, WorkflowGuid and
                // ViewpointsGuid are set, so processEntitys and processCommands must already have
                // run.
                processParam(config);
                param.FeedbackEmail = config.FeedbackEmail;
                param.FeedbackSubject = config.FeedbackSubject;
                
                //
                // Let all the builders finish writing there files
                //
                workflow.ProcessFile(manager.WorkflowDestPathname);
                // Each builder now writes what the process steps queued, to the destination name
                // the content manager resolved.
                FileWriteSuccessfullLogMessage(Path.GetFileName(manager.WorkflowDestPathname), config);

                viewpoints.ProcessFile(manager.ViewpointsDestPathname);
                FileWriteSuccessfullLogMessage(Path.GetFileName(manager.ViewpointsDestPathname), config);
                ProcessingLogMessage("Writing StartupGUID.xml", config);
                // StartupGUID.xml is rewritten on every run in both branches: any previous copy is
                // deleted first, and the new file holds only the startup GUID inside a
                // ProjectExtensions element.
                string csprojBpstartup = Path.Combine(config.UserSrcDir, @"Properties\StartupGUID.xml");

                if (!dontBuildProj)
                {
                    // The startup GUID has to reach the project builder before its ProcessFile
                    // writes the project file.
                    projfile.SetStartupGUID(config.StartupGUID);
                    projfile.ProcessFile(manager.ProjectDestPathname);
                    FileWriteSuccessfullLogMessage(Path.GetFileName(manager.ProjectDestPathname), config);
                    if (File.Exists(csprojBpstartup))
                        File.Delete(csprojBpstartup);
                    StreamWriter sw = new StreamWriter(csprojBpstartup);
                    sw.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8""?>");
                    sw.WriteLine("<ProjectExtensions>\r\n  <VisualStudio>\r\n      <UserProperties BPMStartupGUID=\"" + config.StartupGUID + "\" />\r\n    </VisualStudio>\r\n  </ProjectExtensions>\r\n");
                    sw.Close();
                }
                else
                {
                    if (File.Exists(csprojBpstartup))
                        File.Delete(csprojBpstartup);
                    StreamWriter sw = new StreamWriter(csprojBpstartup);
                    sw.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8""?>");
                    sw.WriteLine("  <ProjectExtensions>\r\n    <VisualStudio>\r\n      <UserProperties BPMStartupGUID=\"" + config.StartupGUID + "\" />\r\n    </VisualStudio>\r\n  </ProjectExtensions>\r\n");
                    sw.Close();
                }
                

                // Reads the plugin commands manifest from the package folder and adds its commands
                // to the commands builder and param, so it must run before commands.ProcessFile
                // and WriteParamFile below.
                ProcessCommandsManifest();
                manifest.ProcessFile(manager.ManifestDestPathname, manager);
                FileWriteSuccessfullLogMessage(Path.GetFileName(manager.ManifestDestPathname), config);

                // The written commands file is then copied over the command archive, replacing any
                // earlier copy.
                commands.ProcessFile(manager.CommandsDestPathname);
                FileWriteSuccessfullLogMessage(Path.GetFileName(manager.CommandsDestPathname), config);
                // Save off si we can use in determining state
                File.Copy(manager.CommandsDestPathname, config.CommandArchivePathname, true);

                entity.ProcessFile(manager.EntityDestPathname);
                FileWriteSuccessfullLogMessage(Path.GetFileName(manager.EntityDestPathname), config);

                feeds.ProcessFile(manager.FeedsDestPathname);
                FileWriteSuccessfullLogMessage(Path.GetFileName(manager.FeedsDestPathname), config);

                resources.ProcessFile(manager.ResourcesDestPathname);
                FileWriteSuccessfullLogMessage(Path.GetFileName(manager.ResourcesDestPathname), config);

                customactions.ProcessFile(manager.CustomActionsDestPathname);
                FileWriteSuccessfullLogMessage(Path.GetFileName(manager.CustomActionsFileName), config);



                // Written after every other package file, so each GUID set by the process steps
                // and ProcessCommandsManifest is included; the commands builder is passed along
                // with the target path.
                param.WriteParamFile(Path.Combine(user_package_dir, config.ParamfileName), commands);
                FileWriteSuccessfullLogMessage(config.ParamfileName, config);
                Xceed.Zip.Licenser.LicenseKey = ZipLicenseKey;

                // Zip up template

                if (!dontBuildProj)
                {
                    // Skipped when dontBuildProj is set, as it is for a prebuilt template.
                    string templateZipPathname = Path.Combine(user_package_dir, config.UserTemplateZipName);

                    // zip it up as template
                    var templateZipTarget = new Xceed.FileSystem.DiskFile(templateZipPathname);
                    var templateZip = new Xceed.Zip.ZipArchive(templateZipTarget);
                    var templateToZIP = new Xceed.FileSystem.DiskFolder(user_template_dir);
                    // The template folder is copied into the archive with its subfolders, and
                    // entries of the same name are replaced.
                    templateToZIP.CopyFilesTo(templateZip, true, true);
                    FileWriteSuccessfullLogMessage(config.UserTemplateZipName, config);
                }
         
                //
                // Create Package, signing it if so configured
                //
                Guid guid = new Guid(param.Owner);

                // The owner GUID comes from the last entity handled by processEntitys. new Guid
                // throws if Owner is null or not a GUID, and that exception reaches the catch
                // below. Only a true result from Sign produces the package zips.
                if (EVVADEXSecurity.Sign(manager.ManifestDestPathname, guid, config))
                {
                    // Both archives use config.UserPackageZipName, one in the destination folder
                    // and one in the source folder, and each holds the whole package folder.
                    string zipTargetName = Path.Combine(config.UserDestDir, config.UserPackageZipName);
                    string zipTargetName2 = Path.Combine(config.UserSrcDir, config.UserPackageZipName);

                    var target = new Xceed.FileSystem.DiskFile(zipTargetName);
                    var zip = new Xceed.Zip.ZipArchive(target);
                    var toZIP = new Xceed.FileSystem.DiskFolder(user_package_dir);
                    toZIP.CopyFilesTo(zip, true, true);

                    //place a copy in the same directory as the csproj to make testing quick and easy
                    target = new Xceed.FileSystem.DiskFile(zipTargetName2);
                    zip = new Xceed.Zip.ZipArchive(target);
                    toZIP = new Xceed.FileSystem.DiskFolder(user_package_dir);
                    toZIP.CopyFilesTo(zip, true, true);

                    FileWriteSuccessfullLogMessage(zipTargetName, config);
                }
                else
                {
                    // Thrown inside the try, so it is logged and turned into EVVADEXException like
                    // any other failure.
                    throw new Exception("Error signing manifest file");
                }
            }
            catch (Exception exc)
            {
                // A failure is logged and rethrown as EVVADEXException carrying the log path. Callers
                // find the detail in the log, not in the exception.
                if (null != config)
                {
                    config.LogException(exc);
                    config.Log("**** BASM Run Failed! ****");
                    throw new EVVADEXException(config.LogFilePathname);
                }
                else
                {
                    // Without a config there is no log to write to, so the original exception is
                    // rethrown.
                    throw exc;
                }
            }
            finally
            {
                // Runs on success and on failure alike. Because config is static, disposing it
                // here affects every instance that shares it.
                this.commands.Dispose();
                this.entity.Dispose();
                this.feeds.Dispose();
                this.manifest.Dispose();
                this.workflow.Dispose();
                this.viewpoints.Dispose();
                if (null != config)
                    config.Dispose();
            }

            // Reached only when the try completes; every failure path throws instead.
            return (user_package_dir);
        }


        /// <summary>
        /// Deletes the folder with all its contents and recreates it, so afterwards the target
        /// exists and is empty; a missing folder is simply created.
        /// </summary>
        private void clearTargetDirectory(string target)
        {
            if (Directory.Exists(target))
            {
                Directory.Delete(target, true);
            }

            Directory.CreateDirectory(target);
        }

        /// <summary>
        /// Queues the name of every top-level file in the template folder as project content,
        /// except the resolved project file itself. Subfolders are not scanned, and nothing is
        /// queued for a prebuilt template.
        /// </summary>
        private void processProjectDir(EVVADEXConfigClass config, EVVADEXContentMgr mgr)
        {

            dontBuildProj = config.IsPrebuiltTemplate;

            if (!dontBuildProj)
            {
                ProcessingLogMessage("project directory", config);
                string[] files = Directory.GetFiles(config.UserTemplateDir);
                string name;
                foreach (string f in files)
                {
                    name = Path.GetFileName(f);

                    // The comparison is exact and case-sensitive.
                    if (name == mgr.ResolvedProjFilename)
                    {
                        // Process proj file differently
                    }
                    else
                        projfile.AddContent(name);
                }
            }
        }

        /// <summary>
        /// Adds one manifest entry per configured manifest item, next to any source zip entry
        /// copyUserContent added earlier; the manifest file is written later in Run.
        /// </summary>
        private void processManifest(EVVADEXConfigClass config, EVVADEXContentMgr mgr)
        {
            ProcessingLogMessage("manifest", config);

            foreach (EVVADEXConfigManifest evvadexManifest in config.ManifestList)
            {
                manifest.AddByType(evvadexManifest.Filename, evvadexManifest.Version, evvadexManifest.Friendly, evvadexManifest.Description, evvadexManifest.ManifestType);
            }
        }

        /// <summary>
        /// Turns the user's menus, resources, custom actions and related blueprints from the input
        /// config into builder entries; a list that is null is skipped with a log line.
        /// </summary>
        private void processUserMenusAndResourcesAndCustomActionsAndRelatedBlueprints(EVVADEXConfigClass config)
        {
            //
            //  Hard coded menu driven dynamic lists.
            //
            if (param.WorkflowGuid!=null && param.WorkflowGuid != string.Empty)
                param.AddMenu("Workflow...", "ThisProject", param.WorkflowGuid);
            // Both built-in menus are added before the user list, and each is tested for null and
            // empty, so a hook that processCommands never set produces no menu.
            if (param.FeedbackGuid!=null && param.FeedbackGuid != string.Empty)
                param.AddMenu("Feedback...", "ThisProject", param.FeedbackGuid);
            //
            //  User Supplied Menu list
            //  
            //  
            //  User can override workflow and feedback, but not any other hardcoded menus


            if (null != config.InputConfig.menus)
            {
                ProcessingLogMessage("Menus", config);

                foreach (ConfigurationMenu m in config.InputConfig.menus)
                {
                    param.AddMenu(m.caption, m.visibility, m.command);
                }

            }
            else
                ProcessingLogMessage("No menus specified", config);

            //
            //  User Supplied Resource list
            //
            if (null != config.InputConfig.resources)
            {
                ProcessingLogMessage("Resources", config);

                foreach (ConfigurationResource r in config.InputConfig.resources)
                {
                    // A fresh GUID per resource ties two entries together: the resource builder
                    // records it with the resource details, and param maps the resource id to the
                    // same value, so id R gets GUID G in both places. New GUIDs are made on every
                    // run.
                    string guid = System.Guid.NewGuid().ToString();

                    resources.AddResource(guid, r.id, r.host, r.@class, r.description);
                    param.AddResource(r.id, guid);
                }

            }
            else
                ProcessingLogMessage("No resources specified", config);

            //
            //  User Supplied CustomAction list
            //
            if (null != config.InputConfig.customactions)
            {
                ProcessingLogMessage("Custom Actions", config);

                foreach (ConfigurationCustomaction a in config.InputConfig.customactions)
                {
                    customactions.AddCustomAction(a.command, a.arg, a.arg2);
                }

            }
            else
                ProcessingLogMessage("No custom actions specified", config);


            //
            //   User Supplied Related Blueprint list
            //
            if (null != config.InputConfig.relatedblueprints)
            {
                ProcessingLogMessage("Related Blueprints", config);

                foreach (ConfigurationRelatedblueprint rb in config.InputConfig.relatedblueprints)
                {
                    param.AddRelatedBlueprint(rb.description, rb.workflowguid, rb.unfoldguid, rb.unfold, rb.dependent);
                }

            }
            else
                ProcessingLogMessage("No related blueprints specified", config);

        }

        /// <summary>
        /// Returns the Guid of the first config command whose host and plugin class both match
        /// exactly, or null when none match; it reads the static config field.
        /// </summary>
        private string FindCommandGuid(string host, string className)
        {
            foreach (EVVADEXConfigCommand c in config.CommandList)
            {
                if (c.Host == host && c.PluginClass == className)
                    return c.Guid;
            }

            return null;
        }

        /// <summary>
        /// Registers each config command with the commands builder, which returns the id used for
        /// it, and stores that id in the param slot named by the command's hook. Commands whose
        /// hook matches no case are only registered.
        /// </summary>
        private void processCommands(EVVADEXConfigClass config)
        {
            ProcessingLogMessage("Commands", config);
            Guid newCommandId;

            foreach (EVVADEXConfigCommand command in config.CommandList)
            {
                newCommandId = commands.AddCommand(config.InputConfig.project.name,
                                    command.Guid,
                                    command.Cmd,
                                    command.Host,
                                    command.PluginClass,
                                    command.Type,
                                    command.Description);

                // A later command with the same hook overwrites the earlier id: two commands with
                // hook next leave WorkflowGuid holding the id returned for the second.
                switch (command.GPHook)
                {
                    case EVVADEXConfigCommand.GPType.next:
                        param.WorkflowGuid = newCommandId.ToString();
                        break;
                    case EVVADEXConfigCommand.GPType.undo:
                        param.UndoGuid = newCommandId.ToString();
                        break;
                    case EVVADEXConfigCommand.GPType.configviewpoint:
                        param.ViewpointsGuid = newCommandId.ToString();
                        break;
                    case EVVADEXConfigCommand.GPType.about:
                        param.AboutGuid = newCommandId.ToString();
                        break;
                    case EVVADEXConfigCommand.GPType.config:
                        param.ConfigGuid = newCommandId.ToString();
                        break;
                    case EVVADEXConfigCommand.GPType.init:
                        param.InitGuid = newCommandId.ToString();
                        break;
                    case EVVADEXConfigCommand.GPType.feedback:
                        param.FeedbackGuid = newCommandId.ToString();
                        break;
                    case EVVADEXConfigCommand.GPType.info:
                        param.InfoGuid = newCommandId.ToString();
                        break;
                    case EVVADEXConfigCommand.GPType.startup:
                        param.StartupGuid = newCommandId.ToString();
                        break;
                    case EVVADEXConfigCommand.GPType.manage:
                        param.ManageGuid = newCommandId.ToString();
                        break;
                    case EVVADEXConfigCommand.GPType.update:
                        param.UpdateGuid = newCommandId.ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// Adds each config entity to the entity builder and stores the returned id as param.Owner,
        /// so with several entities the last one becomes the owner. With no entities Owner is left
        /// unchanged, and Run's new Guid(param.Owner) then throws if Owner is null or not a GUID.
        /// </summary>
        private void processEntitys(EVVADEXConfigClass config)
        {
            ProcessingLogMessage("Entities", config);
            Guid uid;

            // Process Instance declarations
            foreach (EVVADEXConfigEntity entity in config.EntityList)
            {
                uid = this.entity.AddEntity(entity.Name, entity.Url, entity.Guid);
                this.param.Owner = uid.ToString();
            }
        }

        /// <summary>
        /// Queues each feed's page, URL and interval in list order.
        /// </summary>
        private void processFeeds(EVVADEXConfigClass config)
        {
            ProcessingLogMessage("Feeds", config);

            foreach (EVVADEXConfigFeed feed in config.FeedList)
            {
                feeds.AddFeed(feed.Page, feed.Url, feed.Interval);
            }
        }

        /// <summary>
        /// Sets only param's display flag and the overview file name on the workflow builder; the
        /// workflow file itself is written by workflow.ProcessFile in Run.
        /// </summary>
        private void processWorkflow(EVVADEXConfigClass config, EVVADEXContentMgr mgr)
        {
            // Process workflow files
            ProcessingLogMessage("Workflow", config);

            param.AutoWorkflowDisplay = config.AutoWorkflowDisplay;

            workflow.SetWorkflowOverviewName(mgr.ResolvedWorkflowOverviewFilename);
        }

        /// <summary>
        /// Fills in the project name and template name in param, then checks the values the
        /// parameters file depends on.
        /// </summary>
        private void processParam(EVVADEXConfigClass config)
        {
            ProcessingLogMessage("Parameters information", config);

            param.ProjName = config.ProjectName;
            
            // The test is on UserTemplateZipName, while the value stored is
            // UserSuppliedTemplateName; when the zip name is null or empty, the template name is
            // set to empty.
            if (config.UserTemplateZipName != null && config.UserTemplateZipName != string.Empty)
                param.TemplateName = config.UserSuppliedTemplateName; 
            else
                param.TemplateName = string.Empty;

            // These asserts only run in debug builds; release builds continue with whatever values
            // are present.
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(param.Owner));
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(param.ProjName));
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(param.WorkflowGuid));
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(param.ViewpointsGuid));
        }

        /// <summary>
        /// Fills the template and package folders from the user's source in this order: project
        /// files, plugins, extension data, top-level content, properties, info, templates and
        /// workflow files, then optionally a source zip. Copies that use overwrite replace earlier
        /// files of the same name. The project-file, plugin and top-level content copies do not use
        /// overwrite, so a name already in the target makes File.Copy throw and aborts Run.
        /// </summary>
        private void copyUserContent(EVVADEXConfigClass config, EVVADEXContentMgr mgr)
        {
            // Copy root files (all project files) to template
            string[] files = Directory.GetFiles(config.UserProjectDir);
            foreach (string s in files)
            {
                string name = Path.GetFileName(s);
                File.Copy(s, Path.Combine(config.UserTemplateDir, name));
            }

            // Copy plugins to package
            files = Directory.GetFiles(config.UserPluginDir);
            foreach (string s in files)
            {
                string name = Path.GetFileName(s);
                // Only DLLs are copied, compared case-insensitively, and BLUEPRINTSAPI.DLL in any
                // casing is left out; every file name is still recorded in pluginNames.
                if (name.ToUpper().EndsWith(".DLL"))
                {
                    if (name.ToUpper() != "BLUEPRINTSAPI.DLL")
                        File.Copy(s, Path.Combine(user_package_dir, name));
                }
                pluginNames.Add(name);
            }
            //
            // Copy extensions to package folder
            //
            if (System.IO.Directory.Exists(System.IO.Path.Combine(config.UserContentDir, "extensiondata")))
            {
                // Each subfolder of extensiondata becomes a package folder with the same leaf
                // name, created first if missing, and its whole tree is copied in.
                foreach (string extDir in System.IO.Directory.GetDirectories(System.IO.Path.Combine(config.UserContentDir, "extensiondata")))
                {
                    // The leaf folder name, e.g.
                    // C:\p\content\extensiondata\maps gives "maps".
                    string extn = System.IO.Path.GetFileName(extDir);
                    if (!System.IO.Directory.Exists(System.IO.Path.Combine(user_package_dir, extn)))
                        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(user_package_dir, extn));
                    Microsoft.VisualBasic.FileIO.FileSystem.CopyDirectory(extDir, System.IO.Path.Combine(user_package_dir, extn));
                }
            }
            //
            // Copy ur top-level content to package
            //
            files = Directory.GetFiles(config.UserContentDir);
            foreach (string s in files)
            {
                string name = Path.GetFileName(s);
                // Files with the three default content names are copied under the names the
                // content manager resolved, overwriting; every other file keeps its name.
                if (name == EVVADEXDefaults.WorkflowFileName)
                {
                    File.Copy(s, Path.Combine(user_package_dir, mgr.ResolvedWorkflowFilename), true);
                }
                else if (name == EVVADEXDefaults.WorkflowOverviewFileName)
                {
                    File.Copy(s, Path.Combine(user_package_dir, mgr.ResolvedWorkflowOverviewFilename), true);
                }
                else if (name == EVVADEXDefaults.ViewpointsFileName)
                {
                    File.Copy(s, Path.Combine(user_package_dir, mgr.ResolvedViewpointsFilename), true);
                }
                else
                {
                    File.Copy(s, Path.Combine(user_package_dir, name));
                }
            }

            //
            // Copy us common files to package folder
            // xml that are copied that we do not want
            // are handled by config reader
            //
            files = Directory.GetFiles(config.UserSrcDir + "\\Properties");
            foreach (string s in files)
            {
                string name = Path.GetFileName(s);
                // The name is lower-cased before comparing, so Config.XML or AUTO_INSTALL are
                // skipped too; every other Properties file overwrites a same-named package file.
                if (name.ToLower() != "config.xml" &&
                    name.ToLower() != "suppress_website" &&
                    name.ToLower() != "auto_install")
                {
                    File.Copy(s, Path.Combine(user_package_dir, name), true);
                }
            }

            //
            // Copy us common files to package folder
            //
            files = Directory.GetFiles(config.UserSrcDir + "\\content\\info");
            // Every file in content\info is copied with overwrite. The folder must exist, since
            // Directory.GetFiles throws on a missing folder.
            foreach (string s in files)
            {
                string name = Path.GetFileName(s);
                File.Copy(s, Path.Combine(user_package_dir, name), true);
            }

            //
            // Copy templates to package folder (supports auto and pre-build templates in other package types
            //
            if (Directory.Exists(config.UserSrcDir + "\\templates"))
            {
                files = Directory.GetFiles(config.UserSrcDir + "\\templates");
                // A templates folder with files has them copied as they are. An empty one triggers
                // an auto template only for a prebuilt template whose name does not end in .zip,
                // such as MyProj rather than MyProj.zip. A missing templates folder does nothing.
                if (files.Length > 0)
                {
                    foreach (string s in files)
                    {
                        string name = Path.GetFileName(s);
                        File.Copy(s, Path.Combine(user_package_dir, name), true);
                    }
                }
                else
                {
                    if (config.IsPrebuiltTemplate && !config.UserSuppliedTemplateName.ToLower().EndsWith(".zip"))
                    {
                        CreateAutoTemplate(config.UserSuppliedTemplateName, user_package_dir, config);
                    }
                }
            }

            //
            //  User could supply copy project.workflow.txt and/or project.viewpoints.txt
            //  in their source folder rather that edit the assembly version of them
            //  This could also happen if they use third-party or an external tool such as
            //  Visio to layout the workflow.
            //
            files = Directory.GetFiles(config.UserContentDir + "\\workflow");
            foreach (string s in files)
            {
                string name = Path.GetFileName(s);
                if (name == EVVADEXDefaults.WorkflowFileName)
                {
                    File.Copy(s, Path.Combine(user_package_dir, mgr.ResolvedWorkflowFilename), true);
                }
                else if (name == EVVADEXDefaults.WorkflowOverviewFileName)
                {
                    File.Copy(s, Path.Combine(user_package_dir, mgr.ResolvedWorkflowOverviewFilename), true);
                }
                else if (!name.StartsWith("~") && name != "project.workflow.docx")
                {
                    // Names starting with ~ and project.workflow.docx stay out of the package;
                    // other workflow files keep their names and overwrite.
                    File.Copy(s, Path.Combine(user_package_dir, name), true);
                }

            }
            //
            // Add the Source Code zip to this package so it will be reciprocal in the install site
            // Only when user flags to add it, as many customers will not want this,
            // especially those with website installs.
            //  
            // A pre-built zip in the source folder is reused if present,
            // otherwise we build it from the Source here.
            if (config.InputConfig.includeSource !=null && config.InputConfig.includeSource.value != null)
            {
                // The flag is compared case-insensitively, so True and TRUE also include the
                // source; any other value, or a missing element, skips this block.
                if (config.InputConfig.includeSource.value.ToLower() == "true")
                {
                    Xceed.Zip.Licenser.LicenseKey = ZipLicenseKey;
                    string sourceName = config.InputConfig.project.name + "_BPSOURCE.zip";
                    string sourceZipPath = Path.Combine(user_package_dir, sourceName);
                    // A zip named <project>_BPSOURCE.zip already in the source folder is reused;
                    // for project Sales that is Sales_BPSOURCE.zip.
                    if (File.Exists(Path.Combine(user_src_dir, sourceName)))
                    {
                        File.Copy(Path.Combine(user_src_dir, sourceName), sourceZipPath, true);
                        config.Log("Pre-built Source Code ZIP successfully copied");
                    }
                    else
                    {
                        // The tick count is appended after .zip, so the built name is
                        // Sales_BPSOURCE.zip followed by digits, and that full name is what the
                        // manifest and param record.
                        sourceName = sourceName + System.DateTime.Now.Ticks.ToString();
                        sourceZipPath = Path.Combine(user_package_dir, sourceName);
                        config.Log("Copying source to: " + sourceName);
                        // The log file is closed while the source folder is zipped and reopened afterwards
                        string logFilepath = config.closeLogFileAndGetPath();

                        if (File.Exists(sourceZipPath))
                            File.Delete(sourceZipPath);

                        var target = new Xceed.FileSystem.DiskFile(sourceZipPath);
                        var zip = new Xceed.Zip.ZipArchive(target);
                        var toZIP = new Xceed.FileSystem.DiskFolder(user_src_dir);
                        // The whole source folder is zipped with its subfolders.
                        toZIP.CopyFilesTo(zip, true, true);
                        config.reopenCreateLogFile(logFilepath);
                        config.Log("Source Code ZIP successfully created");
                    }
                    // The entry uses whichever name was chosen above, reused or tick-suffixed, as
                    // both file name and friendly name.
                    manifest.AddByType(sourceName, EVVADEXDefaults.ContentVersion, sourceName, "Source for this blueprint", EVVADEXContentMgr.manifestType.content);
                    // The package ID is inserted because the Project menu command won't have the package ID to filter on
                    param.SetSourceZipName(sourceName);
                    param.SetInsertProjectGuid(config.InsertProjectGUID);
                }
            }
        }

        /// <summary>
        /// Looks among the folders next to the source folder for those whose name equals projName,
        /// ignoring case, and zips each match as the template. With no match nothing is built and
        /// only the first log line is written.
        /// </summary>
        public void CreateAutoTemplate(string projName, string user_package_dir, EVVADEXConfigClass config)
        {
            ProcessingLogMessage("Building Auto Template", config);
            string projSearchDir = Path.Combine(user_src_dir, "..");

            string[] dirs = Directory.GetDirectories(projSearchDir);
            foreach (string dir in dirs)
            {
                if (Path.GetFileName(dir).ToUpper() == projName.ToUpper())
                {
                    ProcessingLogMessage("Creating template from directory: " + dir, config);
                    BuildProjectZip(projName, dir, config);
                    ProcessingLogMessage("Template created from directory: " + dir, config);
                }
            }
        }
        /// <summary>
        /// Zips a project folder into the package under config.RequiredTemplateName. When projName
        /// ends in _bp and its csproj exists, a copy of the csproj without the suffix is written
        /// first: it gets a new project GUID, _bp is stripped from the assembly name and project
        /// references, and a _ProjectContext.xml item is added if the file never mentions one.
        /// </summary>
        public void BuildProjectZip(string projName, string path, EVVADEXConfigClass config)
        {
            string name = Path.Combine(user_package_dir, config.RequiredTemplateName);
            string suffix = "_bp";
            bool projContextXMLFound = false;

            // check if BP generated template and fix it
            if (projName.ToLower().EndsWith(suffix))
            {
                // check project file exists
                if (File.Exists(Path.Combine(path, projName + ".csproj")))
                {
                    StreamReader sr = new StreamReader(Path.Combine(path, projName + ".csproj"));
                    // For projName Sales_bp the source is Sales_bp.csproj and the output is
                    // Sales.csproj, overwritten if present; the Substring drops the last three
                    // characters.
                    StreamWriter sw = new StreamWriter(Path.Combine(path, projName.Substring(0, projName.Length - suffix.Length) + ".csproj"), false);
                    while (!sr.EndOfStream)
                    {
                        string line = sr.ReadLine();
                        // Checked before the line is handled, so a mention on any earlier line,
                        // ignoring case, stops the item group from being added at the end.
                        if (line.ToLower().Contains("_projectcontext.xml")) projContextXMLFound = true;
                        if (line.Contains("<ProjectGuid>"))
                        {
                            // The whole line is replaced, so any indentation or other text on it
                            // is dropped.
                            sw.WriteLine("<ProjectGuid>{" + System.Guid.NewGuid().ToString() + "}</ProjectGuid>");
                        }
                        else if (line.Contains("<AssemblyName>"))
                        {
                            // Replace is case-sensitive: _bp is removed, but _BP would remain.
                            sw.WriteLine(line.Replace(suffix, ""));
                        }
                        else if (line.Contains("<ProjectReference"))
                        {
                            sw.WriteLine(line.Replace(suffix, ""));
                            // Copies the rest of the reference block with the suffix removed and
                            // drops the line holding the referenced project's GUID; the closing
                            // tag is then written here.
                            while (!sr.EndOfStream)
                            {
                                line = sr.ReadLine();
                                if (line.Contains("</ProjectReference"))
                                {
                                    break;
                                }
                                else if (line.Contains("<Project>{"))
                                {
                                    continue;
                                }
                                else
                                    sw.WriteLine(line.Replace(suffix, ""));
                            }
                            sw.WriteLine("</ProjectReference>");
                        }
                        else if (line == "</Project>" && !projContextXMLFound)
                        {
                            // Reached only for a line that is exactly </Project>, with no
                            // surrounding whitespace.
                            sw.WriteLine("<ItemGroup>");
                            sw.WriteLine("  <Content Include=\"_ProjectContext.xml\">");
                            sw.WriteLine("    <CopyToOutputDirectory>Always</CopyToOutputDirectory>");
                            sw.WriteLine("  </Content>");
                            sw.WriteLine("</ItemGroup>");
                            sw.WriteLine("</Project>");
                        }
                        else
                        {
                            sw.WriteLine(line);
                        }
                    }

                    sr.Close();
                    sw.Close();
                }
            }

            Xceed.Zip.Licenser.LicenseKey = ZipLicenseKey;
            var zipTarget = new Xceed.FileSystem.DiskFile(name);
            var projectZip = new Xceed.Zip.ZipArchive(zipTarget);
            var toZIP = new Xceed.FileSystem.DiskFolder(path);
            // Only top-level files are copied here; subfolders are added one by one below so that
            // bin and obj can be left out.
            toZIP.CopyFilesTo(projectZip, false, true);

            //recursively do folders
            string[] paths = Directory.GetDirectories(path);
            foreach (string subpath in paths)
            {
                // bin and obj are skipped in any casing; every other subfolder is copied with its
                // full tree into an archive folder of the same name.
                if (Path.GetFileName(subpath).ToLower() != "bin" && Path.GetFileName(subpath).ToLower() != "obj")
                {
                    toZIP = new Xceed.FileSystem.DiskFolder(subpath);
                    var folder = projectZip.CreateFolder(Path.GetFileName(subpath));
                    toZIP.CopyFilesTo(folder, true, true);
                }
            }

            // insert missing _ProjectContext.xml otherwise load error
            if (!projContextXMLFound)
            {
                // The flag is still false when no csproj was rewritten, so a template that did not
                // go through the rewrite gets this file added at the archive root.
                Xceed.FileSystem.DiskFile target = new Xceed.FileSystem.DiskFile(EVVADEXDefaults.ProjectContextFileName);
                target.CopyTo(projectZip, true);
                ProcessingLogMessage("Automatically added _ProjectContext.xml during auto template build", config);
            }
        }





        /// <summary>
        /// Parses the commands manifest in the package folder, one record per line as
        /// name;cmd;pluginclass;host. Each command is added to the commands builder with a fresh
        /// GUID, which goes into the matching param slot or is appended as name;guid to
        /// param.CommandsValues. A missing or unreadable file yields an empty string, and the
        /// method returns without changes.
        /// </summary>
        private void ProcessCommandsManifest()
        {
            // The file name is appended to the package folder path by plain string concatenation.
            string commandsPath = user_package_dir + EVVADEXDefaults.PluginManifestFileName;
            string inputText = LoadFileAsString(commandsPath);

            string[] records;
            string[] fields;
            int defaultedCommand = 1;

            if (inputText == "") return;

            // Records are split by turning CRLF into ~, so a ~ inside a line also ends a record.
            inputText = inputText.Replace("\r\n", "~");

            records = inputText.Split('~');

            foreach (string r in records)
            {
                string rr = r.Trim();
                fields = rr.Split(';');
                // A record starting with // is a comment, and a blank line splits into one field
                // and is skipped; any field count other than 1 or 4 throws and aborts Run.
                if (fields.Length > 0 && fields[0].StartsWith("//"))
                {
                    // comment line
                }
                else if (fields.Length == 4)
                {
                    if (fields[0].Length == 0)
                    {
                        // An empty name becomes COMMAND_n, where n counts every record so far,
                        // comments and blanks included: an unnamed command on the third line
                        // becomes COMMAND_3.
                        commandsData.Add("COMMAND_" + defaultedCommand.ToString(), fields[1] + ";" + fields[2] + ";" + fields[3]);
                    }
                    else
                    {
                        // Hashtable.Add throws on a repeated key, so two records with the same
                        // name stop the run.
                        commandsData.Add(fields[0], fields[1] + ";" + fields[2] + ";" + fields[3]);
                    }
                }
                else if (fields.Length != 1) // userdialog for compare had some 1 lines that are blank
                    throw new Exception("Invalid data in project.commands.txt: " + r);

                defaultedCommand++;
            }

            // Reset before the loop, so only commands from this manifest end up in CommandsValues.
            param.CommandsValues = string.Empty;

            // Hashtable enumeration order is unspecified, so the order of added commands and of
            // CommandsValues lines need not follow the file.
            foreach (string key in commandsData.Keys)
            {
                string val = commandsData[key] as string;
                string[] vals = val.Split(';');
                Guid guid;
                // Keys are matched case-insensitively against the default command names. Because
                // this runs after processCommands, a known name overwrites any GUID that step
                // stored in the same slot.
                switch (key.ToUpper())
                {
                    case EVVADEXDefaults.InfoCommand:
                        guid = System.Guid.NewGuid();
                        // Fields are remapped here: vals[0] is the command, vals[2] the host and
                        // vals[1] the plugin class. The record X;open;P;H therefore registers
                        // command open on host H with class P, and the upper-cased key is passed
                        // as the type.
                        commands.AddCommand(config.InputConfig.project.name, guid.ToString(), vals[0], vals[2], vals[1], key.ToUpper(), "");
                        param.InfoGuid = guid.ToString();
                        break;
                    case EVVADEXDefaults.FeedbackCommand:
                        guid = System.Guid.NewGuid();
                        commands.AddCommand(config.InputConfig.project.name, guid.ToString(), vals[0], vals[2], vals[1], key.ToUpper(), "");
                        param.FeedbackGuid = guid.ToString();
                        break;
                    case EVVADEXDefaults.InitCommand:
                        guid = System.Guid.NewGuid();
                        commands.AddCommand(config.InputConfig.project.name, guid.ToString(), vals[0], vals[2], vals[1], key.ToUpper(), "");
                        param.InitGuid = guid.ToString();
                        break;
                    case EVVADEXDefaults.ConfigCommand:
                        guid = System.Guid.NewGuid();
                        commands.AddCommand(config.InputConfig.project.name, guid.ToString(), vals[0], vals[2], vals[1], key.ToUpper(), "");
                        param.ConfigGuid = guid.ToString();
                        break;
                    case EVVADEXDefaults.AboutCommand:
                        guid = System.Guid.NewGuid();
                        commands.AddCommand(config.InputConfig.project.name, guid.ToString(), vals[0], vals[2], vals[1], key.ToUpper(), "");
                        param.AboutGuid = guid.ToString();
                        break;
                    case EVVADEXDefaults.NextCommand:
                        guid = System.Guid.NewGuid();
                        commands.AddCommand(config.InputConfig.project.name, guid.ToString(), vals[0], vals[2], vals[1], key.ToUpper(), "");
                        param.WorkflowGuid = guid.ToString();
                        break;
                    case EVVADEXDefaults.ManageCommand:
                        guid = System.Guid.NewGuid();
                        commands.AddCommand(config.InputConfig.project.name, guid.ToString(), vals[0], vals[2], vals[1], key.ToUpper(), "");
                        param.ManageGuid = guid.ToString();
                        break;
                    case EVVADEXDefaults.UpdateCommand:
                        guid = System.Guid.NewGuid();
                        commands.AddCommand(config.InputConfig.project.name, guid.ToString(), vals[0], vals[2], vals[1], key.ToUpper(), "");
                        param.UpdateGuid = guid.ToString();
                        break;
                    default:
                        guid = System.Guid.NewGuid();
                        commands.AddCommand(config.InputConfig.project.name, guid.ToString(), vals[0], vals[2], vals[1], key.ToUpper(), "");
                        // Unknown names keep their original casing in CommandsValues, one
                        // name;guid line each.
                        param.CommandsValues += key + ";" + guid.ToString() + "\r\n";
                        break;
                }
            }
        }
      

        private void ProcessingLogMessage(string step, EVVADEXConfigClass config)
        {
            config.Log("Processing " + step);
        }
        private void FileWriteSuccessfullLogMessage(string filename, EVVADEXConfigClass config)
        {
            config.Log(filename + " written successfully");
        }

       



        /// <summary>
        ///     Read an entire text file and return it as a string.
        /// </summary>
        /// <param name="fileName">The filename, including path, of the file you want returned as a string.</param>
        protected string LoadFileAsString(string fileName)
        {
            // Stays empty when opening or reading fails for any reason, a missing file included,
            // because the catch swallows the error; failures while closing are ignored as well.
            string contents = "";
            StreamReader sr = null;

            try
            {
                sr = new StreamReader(fileName);
                contents = sr.ReadToEnd();
            }
            catch
            {
            }
            finally
            {
                try
                {
                    if (sr != null)
                        sr.Close();
                }
                catch
                {
                }
            }

            return (contents);
        } // LoadFileAsString()
    }
}
