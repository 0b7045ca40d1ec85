/*
 * Holds the constants the packaging code shares: descriptions for generated files, log and status
 * messages, replacement tokens, folder and file names, and the command keywords that
 * EVVADEXConfigCommand maps to hook kinds. Strings containing $$PROJNAME are patterns where that
 * token stands for the project name. For example, LogFilename "$$PROJNAME_BASM.log" with project
 * "Sales" would read "Sales_BASM.log" once the token is replaced.
 */
namespace EVVADEX
{
   using EVVADEX.config;
   using EVVADEX.builders;
   using Microsoft.SoftwareFactories.Blueprints;
   /// <summary>
   /// Shared file names, messages, replacement tokens and command keywords. Several names repeat
   /// the defaults in EVVADEXContentMgr and must stay in step with them.
   /// </summary>
   internal class EVVADEXDefaults
    {
       /// <summary>
       /// ManifestBuilder uses this as the version of any file entry that is given no version.
       /// </summary>
       internal const string ContentVersion = "1.0";
       internal const string ZipTemplateDescription = "BASM 4.0 generated user project template";
       /// <summary>
       /// GetDefaultDescriptionByType returns the commands, resources and feeds descriptions; it
       /// does not use the entity, custom action or param descriptions.
       /// </summary>
       internal const string CommandsFileDescription = "BASM 4.0 generated commands file";
       internal const string ResourcesFileDescription = "BASM 4.0 generated resources file";
       internal const string FeedsFileDescription = "BASM 4.0 generated feeds file";
       internal const string EntityFileDescription = "BASM 4.0 generated entity file";
       internal const string CustomActionFileDescription = "BASM 4.0 generated custom actions file";
       internal const string ParamFileDescription = "BASM 4.0 generated Generic extensions param file";

       /// <summary>
       /// The param file name pattern below wrapped in braces, using the same $$PROJNAME token.
       /// </summary>
       internal const string CommandPreamble = "{$$PROJNAME_Params.xml}";

       internal const string PackageErrorFilename = "BASM_Error.log";
       internal const string PackageErrorFileMessage = "The contents of this directory were not properly processed and should not be used";

       internal const string LogFilePrologMessage = " BASM RSS build for project $$PROJNAME  BEGIN ";
       internal const string LogFileEpilogMessage = " BASM RSS build complete";
       internal const string LogFilename = "$$PROJNAME" + "_BASM.log";
    
       internal const string UpdateModeMessage = "Previous BASM package detected - Running in Update mode";
       internal const string CreateModeMessage = "Creating new BASM package";

       internal const string AutoTemplateMessage = "Building template from project ";
       internal const string PreBuiltTemplateMessage = "Using user specified pre-built template ";

       /// <summary>
       /// Contains a literal \n, so the message spans two lines when shown.
       /// </summary>
       internal const string ProcessingErrorsMessage = "BASM encountered errors processing  $$PROJNAME \n Check the log file ";

       /// <summary>
       /// ProjectNameReplacementToken and DirNameReplacementToken hold the same text, so replacing
       /// one of them in a string replaces the other too.
       /// </summary>
       internal const string ProjectNameReplacementToken = "$$PROJNAME";
       internal const string DateTimeReplacementToken = "$$DATETIME";
       /// <summary>
       /// These are plain words, not $$ markers. EVVADEXContentMgr replaces every case-sensitive
       /// occurrence of them in the template file names, so each name must contain its token
       /// exactly once to be renamed cleanly.
       /// </summary>
       internal const string WorkflowReplacementToken = "project";
       internal const string ViewpointsReplacementToken = "project";
       internal const string ProjectReplacementToken = "EVVADEX_template";
       
       internal const string DirNameReplacementToken  = "$$PROJNAME";
       
       internal const string UserProjectDefaultDir = "Project";
       internal const string UserContentDefaultDir = "Content";
       internal const string UserPluginDefaultDir  = "Extensions";
       /// <summary>
       /// The folder patterns end with a backslash, so appending a file name by concatenation gives
       /// a path inside the folder.
       /// </summary>
       internal const string DestDir = "$$PROJNAME_package" +  @"\";
       internal const string UserPackageZipDir = "$$PROJNAME" +"-RSS" + @"\";
       internal const string UserTemplateZipDir = "$$PROJNAME" + "_template" + @"\";
       internal const string EVVADEXTemplateDir = "template" + @"\";

       /// <summary>
       /// A relative path with a Windows separator, built by concatenation.
       /// </summary>
       internal const string ConfigName = "Properties" + @"\" + "Config.xml";

       internal const string EVVADEXPlugin = "Microsoft.SoftwareFactories.BASMExtension.dll";
       internal const string EVVADEXParamFilename = "$$PROJNAME" + "_Params.xml";
       /// <summary>
       /// Same text as CustomActionsFileName below.
       /// </summary>
       internal const string EVVADEXCustomActionFilename = "CustomActions.xml";
       internal const string GCATpluginClass = "Microsoft.SoftwareFactories.Blueprints.BASMExtension";

       /// <summary>
       /// These values feed the static defaults in EVVADEXContentMgr, which registers all of them
       /// except PluginManifestFileName, so a file of that name has no registered destination
       /// there.
       /// </summary>
       internal const string ManifestFileName =       "Manifest.xml";
       internal const string CommandsFileName =       "Commands.xml";
       internal const string EntityFileName =         "Entity.xml";
       internal const string FeedsFileName =          "Feeds.xml";
       internal const string ResourcesFileName =      "Resources.xml";
       internal const string CustomActionsFileName =  "CustomActions.xml";
       internal const string WorkflowFileName =       "project.workflow.txt";
       internal const string WorkflowOverviewFileName = "project.workflow.mht";
       internal const string ViewpointsFileName =     "project.viewpoints.txt";
       internal const string ProjectFileName =         "EVVADEX_template.csproj";
       internal const string PluginManifestFileName = "project.commands.txt";
       internal const string ProjectContextFileName = "_ProjectContext.xml";

       /// <summary>
       /// BPMSTARTUP appears under both InsertProjectCommand2 and StartupCommand; the map in
       /// EVVADEXConfigCommand links it only to the startup hook.
       /// </summary>
       internal const string NextCommand = "WORKFLOW";
       /// <summary>
       /// The map in EVVADEXConfigCommand is keyed by these values and its lookups are
       /// case-sensitive, so configured command text must match them exactly.
       /// </summary>
       internal const string ManageCommand = "MANAGE";
       internal const string UndoCommand = "UNDO";
       internal const string InsertProjectCommand = "INSERT_PROJECT";
       internal const string InsertProjectCommand2 = "BPMSTARTUP";
       internal const string RemoveProjectCommand =  "BPMREMOVE";
       internal const string UpdateCommand = "UPDATE";
       internal const string FeedbackCommand = "FEEDBACK";
       internal const string InfoCommand = "INFO";
       internal const string AboutCommand = "ABOUT";
       internal const string ConfigViewpointCommand = "CONFIG_VIEWPOINT";
       internal const string ConfigCommand ="CONFIG";
       internal const string ProjectGlidepathCentral = "PROJECT_GLIDEPATH_CENTRAL";
       internal const string InitCommand = "INIT";
       internal const string StartupCommand = "BPMSTARTUP";

       /// <summary>
       /// The insert project, config viewpoint and config descriptions are empty, and
       /// UndoCommandDescription keeps a trailing space.
       /// </summary>
       internal const string NextCommandDescription = "workflow command";
       internal const string ManageCommandDescription = "manage command";
       internal const string UndoCommandDescription = "undo command ";
       internal const string InsertProjectCommandDescription = "";
       internal const string UpdateCommandDescription = "update command";
       internal const string FeedbackCommandDescription = "feedback command";
       internal const string InfoCommandDescription = "info command";
       internal const string AboutCommandDescription = "about command";
       internal const string ConfigViewpointCommandDescription = "";
       internal const string ConfigCommandDescription = ""; 
    };
}
