using System;
using System.Collections.Generic;
using System.Diagnostics; // for Debug methods
using System.IO;
using System.Xml; // for XmlDocument
using System.Xml.Serialization;
using System.Security.AccessControl;
using System.Security.Policy;
using System.Security.Principal;
using System.Text;
using EVVADEX; 
using Microsoft.SoftwareFactories.Blueprints;


namespace EVVADEX.config
{
    //===============================================================================
    // EVVADEX base class to read configuration XML file and extract the required
    // manifest data
    public class EVVADEXConfigClass : IDisposable, IGCATLog
    {
        // MEMBER: OUR LOGGER
        private EVVADEXLogger masterLogger = null;

        /////////////////////////////////////////////////////////////////////////
        //
        // ABSTRACT - by using these following Lists of config objects we establish
        // and API for the callers that hides the details from them

        //MEMBER:  Manifest Data
        private List<EVVADEXConfigManifest> manifestList = new List<EVVADEXConfigManifest>();
        //MEMBER:  Manifest Data
        private List<EVVADEXConfigCommand> commandList = new List<EVVADEXConfigCommand>();
        //MEMBER:  Manifest Data
        private List<EVVADEXConfigEntity> entityList = new List<EVVADEXConfigEntity>();
        //MEMBER:  Manifest Data
        private List<EVVADEXConfigFeed> feedList = new List<EVVADEXConfigFeed>();
        //MEMBER:  Manifest Data
        private List<EVVADEXConfigResource> resourceList = new List<EVVADEXConfigResource>();
        //MEMBER:  Manifest Data
        private List<EVVADEXConfigCustomAction> customActionsList = new List<EVVADEXConfigCustomAction>();

        // MEMBER: project name from Configuration
        private string projectName = string.Empty;

        // MEMBER: feedback fields from Configuration
        private string feedbackemail = string.Empty;
        private string feedbacksubject = string.Empty;

        // MEMBER: autoworkflowdisplay from Configuration
        private string autoworkflowdisplay = string.Empty;

        // inputConfig is public copy of Configuration
        Configuration inputConfig = null;

        // command preamble
        private string commandPreamble = string.Empty;

        //
        /////////////////////////////////////////////////////////////////////////
        // WORKING OUTPUT DIRS

        // MEMBER: path to the autogen config XML data specified by user
        private string _configPathname = string.Empty;
        // MEMBER: user specified source file dir - Project, Content subdirs
        private string _user_srcDir = string.Empty;

        // MEMBER: User Project content
        private string _userProjectDir = string.Empty;
        // MEMBER: User Project contentfile
        private string _userContentDir = string.Empty;
        // User Plugin dir to hold the Plugin dll content if it exists
        private string _userPluginDir = string.Empty;
        // MEMBER: user specified destination/output dir - contains template, package subdirs
        // this will be used to setup archive - if desired, by the calling layer
        private string _user_destDir = string.Empty;
        // MEMBER: copy of the template contents
        private string _userTemplateDir = string.Empty;
        // MEMBER: RSS package content
        private string _userPackageDir = string.Empty;
        //MEMBER: if true then use a user supplied pre built Template
        private bool _preBuiltTemplate = false;
        //MEMBER: user supplied prebuilt template filename. if empty a build or update template is present
        private string _preBuiltTemplateFilename = string.Empty;
        //MEMBER: template package archive pathname
        private string _userTemplateZipName = string.Empty;
        // MEMBER: package archive pathname
        private string _userPackageZipName = string.Empty;
        // MEMBER: Param filename
        private string _userParamfileName = string.Empty;
        // MEMBER: Custom Actions filename
        private string _userCustomActionsFileName = string.Empty;
        //
        //
        // MEMBER: BASM extension usage configuration data
        private string _commandArchivePathname = string.Empty; // if this file exist we have a previous package
        /// <summary>
        /// Lives inside the package folder, which configureOutputDir clears at the start of every
        /// run.
        /// </summary>
        private string _package_error_pathname = string.Empty; // flag file indicates something wrong with existing package

        // log control

        ///////////////////////////////// LOG stuff ////////////////////////////
        // MEMBER: pathname to the log file
        private string _log_pathname = string.Empty;
        // MEMBER: Stream to the log file
        private StreamWriter _log_stream = null;
        //
        /////////////////////////////////////////////////////////////////////////
        //
        //
        // MEMBER: Control if package has already been built once - ie is an update
        private bool _is_update = false;
        private string _pluginHost = EVVADEXDefaults.EVVADEXPlugin;
        private string _pluginClass = EVVADEXDefaults.GCATpluginClass;
        private Configuration cxml = null;
        /// <summary>
        /// Stays empty until buildCommandList runs, or when no startup command is found on update.
        /// </summary>
        private string _startupGUID = String.Empty;
        // required to get project guids properly aligned
        private string _insertProjectGuid = null;
        //
        //=========================================================================
        //
        //
        //METHOD: Instance Ctor
        //reads config xml data and extracts the manifest and associated data
        //used to drive package creation.
        internal EVVADEXConfigClass(string configPathname, string srcDir, string destDir, EVVADEXLogger ourLogger)
        {
            XmlReader xmlConfigReader = null;
            _configPathname = configPathname;
            _user_destDir = destDir;
            _user_srcDir = srcDir;
            masterLogger = ourLogger;
            try
            {
                // Open an XmlReader on the XML config file
                // we are interested in the manifest portion which describes
                // all the content to include in the package.
                // *** UNFORTUNATELY .NET does not expose a way to specify a 'fail on first
                // error Validating Reader' we would rather have that here.
                xmlConfigReader = XmlReader.Create(configPathname);

                // Create an XmlSerializer specifically for the generated 'autogen' classes
                XmlSerializer sxml = new XmlSerializer(typeof(Configuration));

                // Query the XmlReader for an object of type Configuration per definitions
                // of types in Configuration.xml
                //
                cxml = (Configuration)sxml.Deserialize(xmlConfigReader);

                // Now we are done with the Reader
                xmlConfigReader.Close();

                // Shares the same object as cxml, so the caller sees any later changes made to it.
                inputConfig = cxml;

                // extract the project name
                projectName = cxml.project.name;
                // Null or empty feedback and workflow values leave the fields as string.Empty,
                // never null.
                if (cxml.autoworkflowdisplay != null)
                    autoworkflowdisplay = cxml.autoworkflowdisplay;
                if (cxml.feedbackemail != null && cxml.feedbackemail.value != null && cxml.feedbackemail.value != "")
                    feedbackemail = cxml.feedbackemail.value;
                if (cxml.feedbacksubject != null && cxml.feedbacksubject.value != null && cxml.feedbacksubject.value != "")
                    feedbacksubject = cxml.feedbacksubject.value;

                // insert Projectname into command preamble
                commandPreamble = EVVADEXDefaults.CommandPreamble;
                // For a project named "Acme" the preamble becomes "{Acme_Params.xml}". It is
                // prefixed to every canned command and later stripped again by parseCommand.
                commandPreamble = commandPreamble.Replace(EVVADEXDefaults.ProjectNameReplacementToken, projectName);

                // Also set the user param file name 
                _userParamfileName = EVVADEXDefaults.EVVADEXParamFilename;
                // For "Acme" this gives "Acme_Params.xml". It is a bare file name and is added to
                // the manifest as package content.
                _userParamfileName = _userParamfileName.Replace(EVVADEXDefaults.ProjectNameReplacementToken, projectName);

                // Also set the custom actions manifest name
                _userCustomActionsFileName = EVVADEXDefaults.EVVADEXCustomActionFilename;

                // now make all the working directories required. this includes
                // a destination dir for the RSS search project (derived from ProjectName in config doc)

                calculateWorkingPaths();
                // Must run after calculateWorkingPaths, which fills in every directory and zip
                // name used here. It must also run before the log file is opened, because the log
                // lives in _user_destDir and that folder may only exist once this call has made
                // it.
                configureOutputDir();

                // LOG stuff
                // just put the logPathname into our destDir - could put it where ever user
                // wants to and pass that in.
                _log_pathname = Path.Combine(_user_destDir, EVVADEXDefaults.LogFilename);
                // For "Acme" the log is "<destDir>\Acme_BASM.log". It sits beside the template and
                // package folders, not inside them, so the clears in configureOutputDir do not
                // remove it.
                _log_pathname = _log_pathname.Replace(EVVADEXDefaults.ProjectNameReplacementToken, projectName);
                // open the log file now
                openCreateLogFile(_log_pathname);
                //UPDATE - put message if Update mode
                string theLine = null;
                // _is_update has already been set by configureOutputDir through
                // cleanTargetDirectory. Moving that call below this point would always report a
                // new package.
                if (_is_update)
                {
                    theLine = EVVADEXDefaults.UpdateModeMessage;
                }
                else
                {
                    theLine = EVVADEXDefaults.CreateModeMessage;
                }
                Log(theLine);

                // now determine if we need to processes as a new template build or
                // use an a supplied template
                string ourTemplatePathname = (cxml.template == null) ? string.Empty : cxml.template.filename;
                // Any non-empty template filename counts as prebuilt. The .zip test below only
                // changes the log message.
                _preBuiltTemplate = !string.IsNullOrEmpty(ourTemplatePathname);

                if (_preBuiltTemplate)
                {
                    _preBuiltTemplateFilename = ourTemplatePathname;
                    if (!ourTemplatePathname.ToLower().EndsWith(".zip"))
                        Log("Building template from project <" + ourTemplatePathname + ">");
                    else
                        Log("Using user specified pre-built template <" + ourTemplatePathname + ">");
                }

            }
            finally
            {
                // Also closes the reader when Deserialize throws. Closing an already closed reader
                // is harmless.
                if (xmlConfigReader != null)
                    xmlConfigReader.Close();
            }

        }//=============================================================================
        //BUILD our Config Lists use the target directory content to calculate
        internal void BuildConfigLists(EVVADEXContentMgr mgr)
        {
            // assume that we initalized this by this time
            // burn an error if not.
            Debug.Assert(!(null == mgr));

            // Order matters. Commands are read from _commandArchivePathname, which the constructor
            // set. The manifest then scans _userPackageDir, so the package content must already be
            // in place before this call.
            buildCommandList(cxml);
            buildManifestList(cxml, _userPackageDir, mgr);
            buildFeedList(cxml);
            buildEntityList(cxml);

        }

        //=============================================================================
        //=============================================================================
        //
        //METHOD: calculateWorkingPaths() calculate the workingpaths we use
        //
        // Our job here is fill in the MEMBERS with:
        // _user_srcDir, _user_destDir, _userProjectDir
        // _userTemplateDir _userPackageDir
        // _package_error_pathname
        // and the *Zip paths
        //
        // this includes user "../../content" and the auto generated template and package
        // paths.
        //
        //INPUTS:  NATURAL - none.
        //RETURNS: none
        private void calculateWorkingPaths()
        {
            // Checked only in debug builds. A relative source makes every derived path relative to
            // the working directory.
            Debug.Assert(System.IO.Path.IsPathRooted(_user_srcDir), "Source path is not rooted");
            //we have the building blocks here now produce the relative direcories
            // that we need
            StringBuilder target = null;

            // this probably should be a config setting
            _userProjectDir = System.IO.Path.Combine(_user_srcDir, EVVADEXDefaults.UserProjectDefaultDir);
            _userContentDir = System.IO.Path.Combine(_user_srcDir, "content");
            _userPluginDir = System.IO.Path.Combine(_user_srcDir, EVVADEXDefaults.UserPluginDefaultDir);

            // Project and Extensions are created when missing, but content is not. Callers must
            // not assume it exists.
            if (!Directory.Exists(_userProjectDir)) // this is okay - they can specify in config
                Directory.CreateDirectory(_userProjectDir);
            if (!Directory.Exists(_userPluginDir)) // this is okay - they can specify in config
                Directory.CreateDirectory(_userPluginDir);

            // setup _userPackageDir we make any and all required searproject dirs below this
            if (_user_destDir == string.Empty)
            {
                target = new StringBuilder(EVVADEXDefaults.DestDir);
                _user_destDir = target.Replace(EVVADEXDefaults.DirNameReplacementToken, projectName).ToString();
            }
            // If _user_destDir is already rooted, Path.Combine returns it unchanged. A relative or
            // defaulted destination ends up under the source directory, for example
            // "C:\src\Acme_package\".
            _user_destDir = Path.Combine(_user_srcDir, _user_destDir);

            target = new StringBuilder(EVVADEXDefaults.UserPackageZipDir);
            target.Replace(EVVADEXDefaults.DirNameReplacementToken, projectName);

            _userPackageDir = Path.Combine(_user_destDir, target.ToString());

            // setup _userTemplateDir
            target = new StringBuilder(EVVADEXDefaults.UserTemplateZipDir);
            target.Replace(EVVADEXDefaults.DirNameReplacementToken, projectName);
            _userTemplateDir = Path.Combine(_user_destDir, target.ToString());

            // this is temp file can be targeted to system environment dir or whatever the
            // GP want to do here.
            _package_error_pathname = Path.Combine(_userPackageDir, EVVADEXDefaults.PackageErrorFilename);

            // calculate the user name of the target template archive - 3 steps
            _userTemplateZipName = Path.GetDirectoryName(_userTemplateDir);
            _userTemplateZipName += ".zip";
            // _userTemplateDir ends with a backslash, so GetDirectoryName returns the folder
            // itself rather than its parent. For "C:\src\Acme_package\Acme_template\" this yields
            // "C:\src\Acme_package\Acme_template", then "...Acme_template.zip", and GetFileName
            // leaves only "Acme_template.zip".
            _userTemplateZipName = Path.GetFileName(_userTemplateZipName);

            // calculate the user name of the target package archive - 3 steps
            _userPackageZipName = Path.GetDirectoryName(_userPackageDir);
            _userPackageZipName += ".zip";
            // Same three steps as the template name. "C:\src\Acme_package\Acme-RSS\" becomes
            // "Acme-RSS.zip". The result is a bare file name with no directory.
            _userPackageZipName = Path.GetFileName(_userPackageZipName);

        }//=============================================================================
        //=============================================================================
        //METHOD: configure output directory where we assemble the package
        //
        // we create the destination dir if missing and clear the template and package dirs.
        private void configureOutputDir()
        {
            // remove or create everything first.
            if (!Directory.Exists(_user_destDir))
            {
                // this is effectively a clear operation
                clearTargetDirectory(_user_destDir);
            }

            // takes a defined source path
            //_user_destDir is the default destinateion dir
            //UPDATE - target the package dir directly and
            // use it for the cleanliness check
            cleanTargetDirectory(_user_destDir, _user_srcDir);

            // TEMPLATE and PACKAGE
            clearTargetDirectory(_userTemplateDir);
            // The template and package folders are wiped and recreated on every run. Anything left
            // in them from a previous build is lost.
            clearTargetDirectory(_userPackageDir);

        }//=============================================================================
        //=============================================================================
        //METHOD: clean and verify target directory state
        //
        // We have to take a look at the command archive file in the source
        // directory to decide our behavior in ascertaining the true output path
        //
        // INPUT: properly formed source path, and incoming clean candidate targe path
        // RETURNS: boolean  if false then this is a new template build,
        // if true then the previous package is updated.
        //
        // remember that _is_update controls the behavior of the template and
        // the package build.
        //
        // This function is only used to true up the RSS package dir
        private bool cleanTargetDirectory(string targetPath, string sourcePath)
        {
            //initial settings and assumptions
            _commandArchivePathname = Path.Combine(Path.Combine(sourcePath, "Properties"), EVVADEXDefaults.CommandsFileName);
            bool isPackageArchive = File.Exists(_commandArchivePathname);
            // Reset on every call, so a stale value never carries over. Update mode is entered
            // only when Properties\Commands.xml exists and its configured attribute is exactly
            // "true", case-sensitive.
            _is_update = false;

            // if a commands file exist we need to check the configured flag to
            // see if this is an update or a new build
            if (isPackageArchive)
            {
                XmlSerializer sxml = new XmlSerializer(typeof(BPMCommands));
                BPMCommands cmnds;
                using (XmlReader xmlConfigReader = XmlReader.Create(_commandArchivePathname))
                    cmnds = (BPMCommands)sxml.Deserialize(xmlConfigReader);
                // A missing attribute, or any value other than "true" such as "True", is treated
                // as a new build.
                if (cmnds.configured != null && cmnds.configured == "true")
                    _is_update = true;
            }

            // okay so in the case of RSS package in general we will always drop an
            // incoming package archive
            // create the package archive pathname string
            string targetZipName = Path.Combine(targetPath, _userPackageZipName);
            // Any earlier package archive in the destination is always removed, in update mode as
            // well.
            if (File.Exists(targetZipName))
            {
                File.Delete(targetZipName);
            }

            return _is_update;

        }//=============================================================================
        //=============================================================================
        ///
        //METHOD: clearTargetDirectory
        //this is a recursive operation! remove the target directory and all sub directories
        //then create the target directory
        //INPUT natural string where the trailing slash is optional
        //RETURNS nothing
        private void clearTargetDirectory(string target)
        {
            if (Directory.Exists(target))
            {
                // Recursive delete. Everything below target goes, and a locked file makes it
                // throw.
                Directory.Delete(target, true);
            }
            Directory.CreateDirectory(target);
        }//=============================================================================
        //=============================================================================
        //METHOD: create error file in package directory
        //=============================================================================
        private void createPackageErrorFile(string pathname)
        {
            // Debug.Fail stops only debug builds. Release builds go on and create the file.
            Debug.Fail("We did not expect createPackageErrorFile() to be called in v2.0 and above");
            // create the indicator file so that someone looking in the RSS xmls
            // knows not to use this directory
            FileStream fsErrorFlag = File.Create(pathname);
            StreamWriter swErrorFlag = new StreamWriter(fsErrorFlag);
            swErrorFlag.Write(EVVADEXDefaults.PackageErrorFileMessage);
            swErrorFlag.Close();

        }//=============================================================================
        //=============================================================================
        
        internal void ClearPackageErrorFlag()
        {
            // File.Delete does nothing when the flag file is absent. It throws if the package
            // folder itself is missing.
            File.Delete(this._package_error_pathname);
        }
        //
        //=============================================================================
        //=============================================================================
        // METHOD: Return a canned log string with tokens replaced correctly
        //
        // INPUT - natural token string
        // RETURN - new string
        // Note - we are using StringBuilder to accumulate performance is nuetral for these string sizes
        //
        //
        //=============================================================================
        //=============================================================================
        private string getCannedLogString(string template)
        {
            StringBuilder constructLine = new StringBuilder(template);

            //replace the datetime tokens
            constructLine.Replace(EVVADEXDefaults.DateTimeReplacementToken, DateTime.Now.ToString("G"));
            constructLine.Replace(EVVADEXDefaults.ProjectNameReplacementToken, projectName);

            return constructLine.ToString();
        }//=============================================================================
        //=============================================================================
        //METHOD: Return the standardized log prolog
        //INPUT: natural void
        //RETURNS: string formatted
        //=============================================================================
        private string getLogProlog()
        {
            // Expands $$PROJNAME only. The prolog reads " BASM RSS build for project Acme  BEGIN
            // ".
            return getCannedLogString(EVVADEXDefaults.LogFilePrologMessage);
        }//=============================================================================
        //=============================================================================
        //METHOD: Return the standardized log epilog
        //INPUT: natural void
        //RETURNS: string formatted
        //=============================================================================
        private string getLogEpilog()
        {
            return getCannedLogString(EVVADEXDefaults.LogFileEpilogMessage);
        }
        //=====================================================================
        //METHOD:
        //INPUT: Open an NEW log file with optional overwrite
        //RETURNS: boolean if output file existed before call
        //=====================================================================
        //	
        public bool openCreateLogFile(string logPathname)
        {
            bool alreadyExists = File.Exists(logPathname);
            // AppendText keeps earlier runs in the same log. Each run starts with a new prolog
            // line.
            _log_stream = File.AppendText(logPathname);
            Log(getLogProlog());
            return alreadyExists;
        }
        //=====================================================================
        //METHOD:
        //INPUT: open and APPEND log file with optional overwrite
        //RETURNS: boolean if output file existed before call
        //=====================================================================
        //	
        public bool reopenCreateLogFile(string logPathname)
        {
            bool alreadyExists = File.Exists(logPathname);
            // Unlike openCreateLogFile, no prolog is written, so a resumed log continues without a
            // new header.
            _log_stream = File.AppendText(logPathname);
            return alreadyExists;
        }
        //=====================================================================
        //METHOD: close the log file and return its pathname
        //=====================================================================
        //
        public string closeLogFileAndGetPath()
        {
            if (_log_stream != null)
            {
                _log_stream.Close();
                _log_stream = null;
            }

            return _log_pathname;
        }
        // METHOD: append a message (passed in) to the logfile stream if
        //  it exists.
        public void Log(string message)
        {
            // redirect the message also to the console
            if (masterLogger != null)
                masterLogger.LogLine(message);
            else
                Console.WriteLine(message);

            if (_log_stream != null)
            {
                _log_stream.WriteLine(message);
                // Flushed after every line, so the log stays complete if the build stops without
                // Dispose.
                _log_stream.Flush();
            }
        }
        //======================================================================
        //=====================================================================
        // METHOD: append an exception message (passed in) to the logfile stream if
        //  it exists.
        public void LogException(System.Exception e)
        {
            string theline = "Exception: " + e.Message;
            if (masterLogger != null)
                masterLogger.LogLine(theline);
            else
                Console.WriteLine(theline);

            if (_log_stream != null)
            {
                _log_stream.WriteLine(theline);
                _log_stream.Flush();
            }

        }
        //======================================================================
        //=====================================================================
        // Call this when we are done with the package build - we close the log file.
        //
        private void closeLogFile()
        {
            // The epilog is written only while the stream is open. Calling this twice, or calling
            // it after closeLogFileAndGetPath, writes nothing.
            if (!(null == _log_stream))
            {
                // put epilog line into log file before we close
                Log(getLogEpilog());

                // this closes and disposes the file
                _log_stream.Close();
                // for cleanness sake
                _log_stream = null;
            }
        }
        //======================================================================
        //=====================================================================
        // Call this from BaseContentMgr when we create the target package
        private void buildManifestList(Configuration configXML, string packageDir, EVVADEXContentMgr mgr)
        {
            // put all the directories into manifest
            // no resource and versioning information at this time
            EVVADEXConfigManifest evvadexManifest = null;
            string[] dirNames = Directory.GetDirectories(packageDir);
            foreach (string dirName in dirNames)
            {
                // Keeps only the leaf folder name.
                // "C:\src\Acme_package\Acme-RSS\Docs" becomes "Docs".
                string subdirName = Path.GetFileName(dirName);
                string description = "ContentDirectory";
                {
                    //content can have content, resource and customaction
                    evvadexManifest = new EVVADEXConfigManifest(subdirName, EVVADEXDefaults.ContentVersion, subdirName, description, EVVADEXContentMgr.manifestType.contentdir);
                    manifestList.Add(evvadexManifest);
                }
            }

            // Only written when the config has custom actions. The file goes into the package
            // folder, so it is also picked up by the file scan below.
            if (configXML.customactions != null)
            {
                // need to create the custom actions xml so we can add to the manifest!
                // create
                XmlSerializer sxml = new XmlSerializer(typeof(BPMCustomActions));
                //
                BPMCustomActions CustomActionsObj = new BPMCustomActions();
                // Sized to the configured count, so every slot is filled by the loop.
                CustomActionsObj.customaction = new BPMCustomActionsCustomaction[configXML.customactions.Length];
                int i = 0;
                for (; i < configXML.customactions.Length; i++)
                {
                    BPMCustomActionsCustomaction CustomActionAdd = new BPMCustomActionsCustomaction();
                    CustomActionAdd.command = configXML.customactions[i].command;
                    CustomActionAdd.arg = configXML.customactions[i].arg;
                    CustomActionAdd.arg2 = configXML.customactions[i].arg2;
                    // set runbeforeinstall to true if we are acceptEula or checkinstall
                    if (CustomActionAdd.command.ToUpper() == "ACCEPTEULA")
                        CustomActionAdd.runbeforeinstall = "true";
                    if (CustomActionAdd.command.ToUpper() == "INSTALLCHECK")
                        CustomActionAdd.runbeforeinstall = "true";

                    CustomActionsObj.customaction[i] = CustomActionAdd;
                }

                // write it out
                using (StreamWriter TextOut = new StreamWriter(Path.Combine(_userPackageDir, _userCustomActionsFileName)))
                    sxml.Serialize(TextOut, CustomActionsObj);

                evvadexManifest = new EVVADEXConfigManifest(_userCustomActionsFileName, EVVADEXDefaults.ContentVersion, _userCustomActionsFileName, string.Empty, EVVADEXContentMgr.manifestType.content);
            }
                //content can have content, resource and customaction
                    string[] fileNames = Directory.GetFiles(packageDir);
                    foreach (string fileName in fileNames)
                    {
                        string curFile = Path.GetFileName(fileName);
                        // The processing error flag file is never listed in the manifest.
                        if (curFile == mgr.ProcessingErrorFlagFile) continue;
                        EVVADEXContentMgr.manifestType mtype = mgr.GetManifestType(curFile, configXML.project.name);
                        string description = mgr.GetDefaultDescriptionByType(mtype);
                        {
                            evvadexManifest = new EVVADEXConfigManifest(curFile, EVVADEXDefaults.ContentVersion, curFile, string.Empty, mtype);
                            manifestList.Add(evvadexManifest);
                        }
                    }


            // now we add he template to the manifest conditionally if we are
            // configured to do so GP will not use this file if in activate mode
            if (!_preBuiltTemplate)
            {
                evvadexManifest = new EVVADEXConfigManifest(
                    _userTemplateZipName, EVVADEXDefaults.ContentVersion, _userTemplateZipName, EVVADEXDefaults.ZipTemplateDescription, EVVADEXContentMgr.manifestType.content);
                manifestList.Add(evvadexManifest);
            }

            // now for the Param.xml file we produce for Generic Extensions
            evvadexManifest = new EVVADEXConfigManifest(ParamfileName, EVVADEXDefaults.ContentVersion, ParamfileName, EVVADEXDefaults.ParamFileDescription, EVVADEXContentMgr.manifestType.content);
            manifestList.Add(evvadexManifest);

            // now for CustomActions.xml
            if (configXML.customactions != null)
            {
                // Listed with an empty path, unlike the content entries.
                evvadexManifest = new EVVADEXConfigManifest(EVVADEXDefaults.CustomActionsFileName, EVVADEXDefaults.ContentVersion, "",
                    EVVADEXDefaults.CustomActionFileDescription, EVVADEXContentMgr.manifestType.customaction);
                manifestList.Add(evvadexManifest);
            }

            // now for Resources.xml
            if (configXML.resources != null)
            {
                evvadexManifest = new EVVADEXConfigManifest(EVVADEXDefaults.ResourcesFileName, EVVADEXDefaults.ContentVersion, "",
                    EVVADEXDefaults.ResourcesFileDescription, EVVADEXContentMgr.manifestType.resource);
                manifestList.Add(evvadexManifest);
            }

        }
        //======================================================================
        //=====================================================================
        // Call this from Build and update from Update
        private void buildCommandList(Configuration configXML)
        {
            // if this is a new build we dump the stuff in the xml file here in the
            // archive package otherwise we pull the Commands.xml file over
            // and only append
            EVVADEXConfigCommand command = null;

            // if this is an update we need to re-pull the file from the package path
            // we put the new one there.
            if (File.Exists(_commandArchivePathname))
            {
                {
                    XmlReader c = null;
                    try
                    {
                        XmlSerializer sxml = new XmlSerializer(typeof(BPMCommands));
                        c = XmlReader.Create(_commandArchivePathname);
                        BPMCommands cmnds = (BPMCommands)sxml.Deserialize(c);
                        c.Close();

                        // figure out our startup id
                        if (cmnds != null && cmnds.command != null)
                        {
                            foreach (BPMCommandsCommand cmd in cmnds.command)
                            {
                                // Archived commands without a guid get a fresh one. It exists only
                                // in memory and is never written back to Commands.xml.
                                if (cmd.guid == null || cmd.guid == "")
                                    cmd.guid = Guid.NewGuid().ToString();
                                // When several archived commands have the same type, the last one
                                // read wins for _startupGUID and _insertProjectGuid.
                                if (cmd.type == EVVADEXDefaults.StartupCommand)
                                    _startupGUID = cmd.guid;
                                if (cmd.type == EVVADEXDefaults.InsertProjectCommand)
                                    _insertProjectGuid = cmd.guid;
                                command = new EVVADEXConfigCommand(
                                    cmd.guid, cmd.cmd, cmd.host, cmd.@class, cmd.type, cmd.description, EVVADEXConfigCommand.mapGPType(parseCommand(cmd.cmd)));
                                CommandList.Add(command);
                            }
                        }
                    }
                    finally
                    {
                        // Closing here again after the explicit Close is harmless. It covers the
                        // case where Deserialize throws.
                        if (!(null == c))
                            c.Close();
                    }
                }
            }
            // these commands are only put in on a first time run
            if (!IsUpdate)
            {
                // Have to add the cannned commands first now - those commands that are required

                // fixed description - manufactured when absent from config xml
                string description = configXML.config_command.description;
                // A null, empty or whitespace-only description falls back to the project name.
                if (string.IsNullOrEmpty(description) || string.Empty == description.Trim())
                    description = configXML.project.name;

                /////// INSERT PROJECT
                //build a command object - add it to list of XML objects we will look
                // at in both Build and Update Facilities
                _startupGUID = System.Guid.NewGuid().ToString(); //specific to the startup command
                // BPMSTARTUP and INFO share _startupGUID on purpose. StartupGUID then identifies
                // both of them.
                command = new EVVADEXConfigCommand(_startupGUID, commandPreamble + EVVADEXDefaults.InsertProjectCommand2,
                    _pluginHost, _pluginClass, EVVADEXDefaults.InsertProjectCommand2,
                    description, EVVADEXConfigCommand.GPType.insertproject);
                CommandList.Add(command);

                command = new EVVADEXConfigCommand(_startupGUID, commandPreamble + EVVADEXDefaults.InfoCommand,
                    _pluginHost, _pluginClass, EVVADEXDefaults.InfoCommand,
                    description, EVVADEXConfigCommand.GPType.info);
                CommandList.Add(command);

                Guid incomingGUID = System.Guid.NewGuid();
                // Kept so InsertProjectGUID reports the same id as this command.
                _insertProjectGuid = incomingGUID.ToString();
                // The type comes from config_command.type, so config_command must be present in
                // the config or this throws.
                command = new EVVADEXConfigCommand(incomingGUID.ToString(), commandPreamble + EVVADEXDefaults.InsertProjectCommand,
                    _pluginHost, _pluginClass, configXML.config_command.type,
                    description, EVVADEXConfigCommand.GPType.insertproject);   //this is the command we are conigurable on
                CommandList.Add(command);

                ////////// FEEDBACK
                ////Feedback portal may or may not be hooked up:
                command = new EVVADEXConfigCommand(System.Guid.NewGuid().ToString(), commandPreamble + EVVADEXDefaults.FeedbackCommand,
                    _pluginHost, _pluginClass, EVVADEXDefaults.FeedbackCommand,
                    "", EVVADEXConfigCommand.GPType.feedback);
                CommandList.Add(command);

                ////////// UNDO
                command = new EVVADEXConfigCommand(System.Guid.NewGuid().ToString(), commandPreamble + EVVADEXDefaults.UndoCommand,
                    _pluginHost, _pluginClass, "",
                    EVVADEXDefaults.UndoCommandDescription, EVVADEXConfigCommand.GPType.undo);
                CommandList.Add(command);

                //// WORKLFOW (was planner)
                command = new EVVADEXConfigCommand(System.Guid.NewGuid().ToString(), commandPreamble + EVVADEXDefaults.NextCommand,
                    _pluginHost, _pluginClass, "",
                    EVVADEXDefaults.NextCommandDescription, EVVADEXConfigCommand.GPType.next);
                CommandList.Add(command);

                ////CONFIG VIEWPOINT
                command = new EVVADEXConfigCommand(System.Guid.NewGuid().ToString(), commandPreamble + EVVADEXDefaults.ConfigViewpointCommand,
                    _pluginHost, _pluginClass, "",
                    EVVADEXDefaults.ConfigViewpointCommandDescription, EVVADEXConfigCommand.GPType.configviewpoint);
                CommandList.Add(command);
            }
        }
        //======================================================================
        //======================================================================
        // this probably can be cut now the way our XML file is setup
        private void buildEntityList(Configuration configXML)
        {
            // The config must contain an entity element, or this throws NullReferenceException.
            EVVADEXConfigEntity entity = new EVVADEXConfigEntity(configXML.entity.name,
                                                            configXML.entity.url,
                                                            configXML.entity.guid);
            entityList.Add(entity);
        }
        //======================================================================
        //======================================================================
        // this probably can be cut now the way our XML file is setup
        private void buildFeedList(Configuration configXML)
        {
            // The config must contain a feed element, or this throws NullReferenceException.
            EVVADEXConfigFeed feed = new EVVADEXConfigFeed(configXML.feed.page,
                                                            configXML.feed.url,
                                                            configXML.feed.interval);
            feedList.Add(feed);
        }
        //======================================================================
        //======================================================================
       
        // METHOD: parse out the command string from the XML 'RAW' command string
        private string parseCommand(string inSTR)
        {
            string retSTR = null;

            // inSTR must not be null, or IndexOf throws. Only the first "{" and the first "}" are
            // looked at.
            int n = inSTR.IndexOf("{");
            int m = inSTR.IndexOf("}");

            //technically legal, they want to see 'upper' - don't check first open of curly be dbl
            // checked it - could have been "{}{$$PROJNAME}"
            if ((m - n) > 0)
            {
                // Keeps everything after the first closing brace, which drops the preamble.
                // "{Acme_Params.xml}INFO" returns "INFO". With no braces both indexes are -1 and
                // the difference is 0. A "}" that comes before "{" gives a negative difference. In
                // both of those cases the whole string is returned.
                retSTR = inSTR.Substring(m + 1);
            } // just return the entire un-whacked array - someone thinks they won't have an open curly alone
            else
            {
                retSTR = inSTR;
            }

            return retSTR;

        }//=====================================================================
        //======================================================================


        public void Dispose()
        {
            //always make sure the log file is saved and closed
            closeLogFile();

        }

        //====================================
        // all now as properties
        public List<EVVADEXConfigManifest> ManifestList { get { return manifestList; } }
        /// <summary>
        /// These return the live lists, so callers can modify the object's own contents.
        /// </summary>
        public List<EVVADEXConfigCommand> CommandList { get { return commandList; } }
        public List<EVVADEXConfigEntity> EntityList { get { return entityList; } }
        public List<EVVADEXConfigFeed> FeedList { get { return feedList; } }
        public List<EVVADEXConfigResource> ResourceList { get { return resourceList; } }
        public List<EVVADEXConfigCustomAction> CustomActionListList { get { return customActionsList; } }


        //******** LOG STUFF for routine and exception callers
        //usage:
        // ourEVVADEXConfigClass.openCreateLogFile("%temp%\BASM.log");
        // ourEVVADEXConfigClass.Log("Routine Message");
        // ourEVVADEXConfigClass.closeLogFile();
        public string LogFilePathname { get { return _log_pathname; } }
        //////////////
        public string ConfigPathname { get { return _configPathname; } }

        //
        /// XML information from the config file
        public string ProjectName { get { return projectName; } }
        public string AutoWorkflowDisplay { get { return autoworkflowdisplay; } }
        public string ParamfileName { get { return this._userParamfileName; } }
        /// VS plug in interface information - obsolate
        public string FeedbackEmail { get { return feedbackemail; } }
        /// VS plug in interface information - obsolate
        public string FeedbackSubject { get { return feedbacksubject; } }

        /// *********************** WORKING STUFF STRING FOR CALLER USE
        public string UserSrcDir { get { Debug.Assert(string.Empty != _user_srcDir); return _user_srcDir; } }
        /// <summary>
        /// Non-empty once the constructor has finished, because calculateWorkingPaths fills it in.
        /// The assert fires only in debug builds.
        /// </summary>
        public string UserDestDir { get { Debug.Assert(string.Empty != _user_destDir); return _user_destDir; } }

        public string UserPackageDir { get { Debug.Assert(string.Empty != _userPackageDir); return _userPackageDir; } }
        public string UserProjectDir { get { Debug.Assert(string.Empty != _userProjectDir); return _userProjectDir; } }
        public string UserContentDir { get { Debug.Assert(string.Empty != _userContentDir); return _userContentDir; } }
        public string UserPluginDir { get { Debug.Assert(string.Empty != _userPluginDir); return _userPluginDir; } }

        public string UserPackageZipName { get { Debug.Assert(string.Empty != _userPackageZipName); return _userPackageZipName; } }

        public string UserTemplateDir { get { Debug.Assert(string.Empty != _userTemplateDir); return _userTemplateDir; } }
        public string UserTemplateZipName { get { Debug.Assert(string.Empty != _userTemplateZipName); return _userTemplateZipName; } }

        public string PackageErrorPathname { get { Debug.Assert(string.Empty != _package_error_pathname); return _package_error_pathname; } }
        /// <summary>
        /// Set in the constructor through cleanTargetDirectory. It holds the expected path even
        /// when that file does not exist.
        /// </summary>
        public string CommandArchivePathname { get { Debug.Assert(string.Empty != _commandArchivePathname); return _commandArchivePathname; } }
        
        // expose update value so caller can log appropiately
        public bool IsUpdate { get { return _is_update; } }
        public bool IsPrebuiltTemplate { get { return _preBuiltTemplate; } }
        public string UserSuppliedTemplateName { get { return _preBuiltTemplateFilename; } }
        public string RequiredTemplateName { get { return _userTemplateZipName; } }
       
        // copy of xmlConfig to caller to use for whatever
        public Configuration InputConfig { get { return this.inputConfig; } }
        public string StartupGUID { get { return _startupGUID; } }
        public string InsertProjectGUID { get { return _insertProjectGuid; } }

    }; // end: class

} // end of: namespace
