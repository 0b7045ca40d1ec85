/*
 * Gathers the values for a params XML file and writes it by serializing a BASMParams object.
 * Callers set scalar values through the properties and setters and add menus, resources and
 * related blueprints in any order; WriteParamFile then checks four required values, copies
 * everything into the BASMParams wrapper objects, picks commands from the given CommandsBuilder
 * and serializes the result to the path. List-valued elements are filled only when their list is
 * non-empty and stay null otherwise.
 */
using System;
using System.Collections;
using System.IO;
using EVVADEX.builders;


#pragma warning disable 1591

namespace EVVADEX.param
{
  /// <summary>
  /// Creates the custom Param.xml file used by Blueprints/DSN
  /// </summary>
  internal class EVVADEXParamBuilder
  {
    string _owner = string.Empty;
    string _autoworkflowdisplay = string.Empty;
    string _projName = string.Empty;
    string _templateName = string.Empty;
    string _workflowGuid = string.Empty;
    string _undoGuid = string.Empty;
    string _viewpointsGuid = string.Empty;
    string _feedbackGuid = string.Empty;
    string _infoGuid = string.Empty;
    string _manageGuid = string.Empty;
    string _updateGuid = string.Empty;
    string _configGuid = string.Empty;
    string _initGuid = string.Empty;
    string _aboutGuid = string.Empty;
    string _feedbackEmail = string.Empty;
    string _feedbackSubject = string.Empty;
    string _commandsValues = string.Empty;
    string _startupGuid = string.Empty;
    /// <summary>
    /// Untyped lists kept in insertion order; WriteParamFile casts entries back with as, so an
    /// entry of any other type would turn into a null array element.
    /// </summary>
    ArrayList menus = new ArrayList();
    ArrayList resources = new ArrayList();
    ArrayList relatedBlueprints = new ArrayList();
    /// <summary>
    /// An empty name means no source_zip object is created at all.
    /// </summary>
    string _sourceZipName = string.Empty;

    internal EVVADEXParamBuilder()
    {}

    /// <summary>
    /// Each call appends one menu; repeated captions are kept and written in call order.
    /// </summary>
    public void AddMenu(string caption, string visibility, string cmd)
    {
      BASMParamsMenu m = new BASMParamsMenu();
      m.caption = caption;
      m.visibility = visibility;
      m.command = cmd;
      menus.Add(m);
    }

    /// <summary>
    /// Each call appends one entry; nothing checks the GUIDs or flags, which are copied as given.
    /// </summary>
    public void AddRelatedBlueprint(string description, string workflowGuid, string unfoldGuid, string unfold, string dependent)
    {
      BASMParamsRelatedblueprint r = new BASMParamsRelatedblueprint();
      r.description = description;
      r.workflowguid = workflowGuid;
      r.unfoldguid = unfoldGuid;
      r.unfold = unfold;
      r.dependent = dependent;
      relatedBlueprints.Add(r);
    }

    public void AddResource(string id, string guid)
    {
      BASMParamsResource r = new BASMParamsResource();
      r.id = id;
      r.guid = guid;
      resources.Add(r);
    }

    public void SetSourceZipName(string szn)
    {
      _sourceZipName = szn;
    }

    /// <summary>
    /// Writes the same field as the ConfigGuid setter, so whichever of the two is called last
    /// decides the config_guid value.
    /// </summary>
    public void SetInsertProjectGuid(string ipg)
    {
      _configGuid = ipg;
    }

    internal void WriteParamFile(string pathname, CommandsBuilder commandsBuilder)
    {
      System.Xml.XmlWriter xmlWriter = null;
      try
      {
        // The writer is created before the required values are checked, and the finally block
        // closes it whether serialization succeeds or an exception is thrown.
        xmlWriter = System.Xml.XmlWriter.Create(pathname);
        
        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(BASMParams));
        
        BASMParams newParams = new BASMParams();
        
        // Only these four values are required; every other value may still be empty and is copied
        // as an empty string.
        if ((Owner == string.Empty) ||
            (ProjName == string.Empty) ||
            (WorkflowGuid == string.Empty) ||
            (UndoGuid == string.Empty))
        {
          throw new Exception("Missing param file value");
        }
        newParams.owner = Owner;
        newParams.autoworkflowdisplay = AutoWorkflowDisplay;
        // Every wrapper except source_zip is created whatever its value, while source_zip stays
        // null when no zip name was set.
        newParams.proj_name = new BASMParamsProj_name();
        newParams.template_name = new BASMParamsTemplate_name();
        newParams.workflow_guid = new BASMParamsWorkflow_guid();
        newParams.undo_guid = new BASMParamsUndo_guid();
        newParams.viewpoint_guid = new BASMParamsViewpoint_guid();
        newParams.about_guid = new BASMParamsAbout_guid();
        newParams.config_guid = new BASMParamsConfig_guid();
        newParams.init_guid = new BASMParamsInit_guid();
        newParams.feedback_guid = new BASMParamsFeedback_guid();
        newParams.info_guid = new BASMParamsInfo_guid();
        newParams.manage_guid = new BASMParamsManage_guid();
        newParams.update_guid = new BASMParamsUpdate_guid();
        newParams.feedbackemail = new BASMParamsFeedbackemail();
        newParams.feedbacksubject = new BASMParamsFeedbacksubject();
        newParams.command_table = new BASMParamsCommand_table();
        if (_sourceZipName != string.Empty)
          newParams.source_zip = new BASMParamsSource_zip();
        newParams.proj_name.value = ProjName;
        newParams.template_name.value = TemplateName;
        newParams.workflow_guid.value = WorkflowGuid;
        newParams.undo_guid.value = UndoGuid;
        newParams.viewpoint_guid.value = ViewpointsGuid;
        newParams.about_guid.value = AboutGuid;
        newParams.config_guid.value = ConfigGuid;
        newParams.init_guid.value = InitGuid;
        newParams.feedback_guid.value = FeedbackGuid;
        newParams.info_guid.value = InfoGuid;
        newParams.manage_guid.value = ManageGuid;
        newParams.update_guid.value = UpdateGuid;
        newParams.feedbackemail.value = FeedbackEmail;
        newParams.feedbacksubject.value = FeedbackSubject;
        newParams.command_table.value = CommandsValues;
        if (_sourceZipName != string.Empty)
          newParams.source_zip.value = _sourceZipName;
        
        if (menus.Count > 0)
        {
          // The ArrayList is copied in order into a typed array, which is what the menus field
          // holds; with no menus the field stays null.
          newParams.menus = new BASMParamsMenu[menus.Count];
          for (int loop = 0; loop < menus.Count; loop++)
            newParams.menus[loop] = menus[loop] as BASMParamsMenu;
        }
        if (resources.Count > 0)
        {
          // Same copy as for menus, giving one resource element per AddResource call in call
          // order.
          newParams.resources = new BASMParamsResource[resources.Count];
          for (int loop = 0; loop < resources.Count; loop++)
            newParams.resources[loop] = resources[loop] as BASMParamsResource;
        }

        // Now the commands
        if (commandsBuilder.CommandsList.Count > 0)
        {
          // Two passes over the list: the first counts kept commands to size the array exactly,
          // the second fills it. A command is dropped when its cmd text contains "_Params.xml}";
          // e.g. with three commands, one of them such, the array gets length 2. When every
          // command is dropped, commands stays null.
          int numParamCmds = 0;
          foreach (Microsoft.SoftwareFactories.Blueprints.BPMCommandsCommand cmd in commandsBuilder.CommandsList)
          {
            if (!cmd.cmd.Contains("_Params.xml}"))
              numParamCmds++;
          }
          
          if (numParamCmds > 0)
          {
            // pCounter advances only on kept commands, so entries are packed without gaps and it
            // finishes equal to numParamCmds.
            int pCounter = 0;
            newParams.commands = new BASMParamsCommand[numParamCmds];
            foreach (Microsoft.SoftwareFactories.Blueprints.BPMCommandsCommand cmd in commandsBuilder.CommandsList)
            {
              if (!cmd.cmd.Contains("_Params.xml}"))
              {
                // Only cmd and guid are carried over from each command; nothing else on the source
                // command reaches the params file.
                newParams.commands[pCounter] = new BASMParamsCommand();
                newParams.commands[pCounter].cmd = cmd.cmd;
                newParams.commands[pCounter].guid = cmd.guid;
                pCounter++;
              }
            }
          }
        }
        
        // Related Blueprints
        if (relatedBlueprints.Count > 0)
        {
          // Related blueprints are copied in the order AddRelatedBlueprint was called.
          newParams.relatedblueprints = new BASMParamsRelatedblueprint[relatedBlueprints.Count];
          for (int loop = 0; loop < relatedBlueprints.Count; loop++)
            newParams.relatedblueprints[loop] = relatedBlueprints[loop] as BASMParamsRelatedblueprint;        
        }

        // Serialize writes the whole object graph to the writer; a failure here still reaches the
        // finally block.
        serializer.Serialize(xmlWriter, newParams);
      }
      finally
      {
        if (null != xmlWriter)
          xmlWriter.Close();
      }
    }
    #region accessors
    /// <summary>
    /// Plain get/set pairs over the fields above; setters do no checks, and only WriteParamFile
    /// tests the required values.
    /// </summary>
    internal string Owner
    {
      get{return _owner;}
      set{_owner = value;}
    }
    
    internal string AutoWorkflowDisplay
    {
      get{return _autoworkflowdisplay;}
      set{_autoworkflowdisplay = value;}
    }
   
    internal string ProjName
    {
      get{return _projName;}
      set{_projName = value;}
    }

    internal string TemplateName
    {
      get{return _templateName;}
      set{_templateName = value;}
    }

    internal string WorkflowGuid
    {
      get{return _workflowGuid;}
      set{_workflowGuid = value;}
    }
    internal string ViewpointsGuid
    {
      get{return _viewpointsGuid;}
      set{_viewpointsGuid = value;}
    }
    internal string UndoGuid
    {
      get{return _undoGuid;}
      set{_undoGuid = value;}
    }
    internal string FeedbackGuid
    {
      get{return _feedbackGuid;}
      set{_feedbackGuid = value;}
    }
    internal string InfoGuid
    {
      get{return _infoGuid;}
      set{_infoGuid = value;}
    }
    internal string StartupGuid
    {
      get{return _startupGuid;}
      set{_startupGuid = value;}
    }
    internal string ManageGuid
    {
      get{return _manageGuid;}
      set{_manageGuid = value;}
    }
    internal string UpdateGuid
    {
      get{return _updateGuid;}
      set{_updateGuid = value;}
    }
    internal string ConfigGuid
    {
      get{return _configGuid;}
      set{_configGuid = value;}
    }
    internal string InitGuid
    {
      get{return _initGuid;}
      set{_initGuid = value;}
    }
    internal string AboutGuid
    {
      get{return _aboutGuid;}
      set{_aboutGuid = value;}
    }
    internal string FeedbackEmail
    {
      get{return _feedbackEmail;}
      set{_feedbackEmail = value;}
    }
    internal string FeedbackSubject
    {
      get{return _feedbackSubject;}
      set{_feedbackSubject = value;}
    }
    internal string CommandsValues
    {
      get{return _commandsValues;}
      set{_commandsValues = value;}
    }
    #endregion
  }
}
#pragma warning restore 1591
