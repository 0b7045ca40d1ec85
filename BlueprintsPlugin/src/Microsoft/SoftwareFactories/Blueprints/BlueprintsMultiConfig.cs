/*
 * Shows the user a list of configurations or blueprint items, remembers on the target which ones
 * were applied, and runs or undoes the matching external actions through BPMServices. execute
 * passes four commands to the base class, handles the factory-config command with a repository
 * explorer dialog, and treats every other command as a configuration command. For that last path,
 * buildList merges the available entries with the saved XML tag, the dialog edits the checked
 * states, changed items are configured or undone, and writeTag saves the result. The fields
 * _context, _target and _UIService are set in execute before any helper runs, and currentItem or
 * currentFactoryItem is set before an action so BPMEventCallback can store the undo GUID it
 * reports. Overview file paths come from a chain: braced params name, then workflow file, then
 * that file's first line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Resources;
using EnvDTE;
using System.Windows.Forms.Design;             // for IUIService 
using Microsoft.Win32;
using Microsoft.SoftwareFactories;

namespace Microsoft.SoftwareFactories.Blueprints
{
    /// <summary>
    /// Core Extension that shows the list of available configurations and runs or undoes the ones the user picks
    /// </summary>

    public class BlueprintsMultiConfig : BlueprintsCoreExtension
    {
        #region ExecuteCommand
		/// <summary>
		/// Storage key for this extension; combined with tagBase or factoryTagBase, it selects
		/// which saved XML string GetXMLString and SetXMLString read and write on a target.
		/// </summary>
		private static Guid myGuid = new Guid("{A73EFE51-4B93-45a8-96D3-DF3D88A5A2A9}");
        const string tagBase = @"MultiConfig";
        const string factoryTagBase = @"FactoryConfig";
        /// <summary>
        /// Used in pairs: workflowFNFromParamFileFN swaps this suffix for the workflow suffix, e.g.
        /// "Web_Params.xml" becomes "Web.workflow.txt".
        /// </summary>
        const string _paramFileEpilog = @"_Params.xml";
        const string _workflowFileEpilog = @".workflow.txt";

		public override void execute( string command, BPMContextBase context )
		{
			switch (command)
			{
				//call the Extension's own Action
				case "MANAGE":
				// These four commands are fully handled by the base class; no field of this class
				// is set for them.
				case "UPDATE":
                case "WORKFLOW":
                case "GLIDEPATHFEATURES":
					base.execute( command, context );
					break;
                // Context and target are stored first because configureOneRepositoryConfig later
                // reads _context.DTE.Solution.
                case @"Microsoft.Blueprints.Factory.config":
                    {
                        _context = context;
                        _target = context.Target;
                        bool isRealSolution;
                        BlueprintsExplorerUX ux;

                        // The dialog's flag is just the result of this check when the dialog
                        // opens; isRealSolution is not used on this first call.
                        if (!BPMServices.CanExpandInSolution(context.DTE, out isRealSolution))
                        {
                            ux = new BlueprintsExplorerUX(context, false);
                        }
                        else
                        {
                            ux = new BlueprintsExplorerUX(context, true);
                        }
                        // Items are read from the target's FactoryConfig tag, so isConfigured
                        // reflects that record, not the MultiConfig one.
                        ux.masterList = buildRepositoryList(command, _target);
                        if (DialogResult.OK == ux.ShowDialog())
                        {
                            // The check is repeated after the dialog. If no solution can take the
                            // expansion, File.NewProject lets the user create one; if there is
                            // still none, the message is shown and break leaves the case without
                            // configuring anything.
                            if( !BPMServices.CanExpandInSolution( context.DTE, out isRealSolution ) )
                            {
                                    context.DTE.ExecuteCommand("File.NewProject", string.Empty);
                                    if( !BPMServices.CanExpandInSolution( context.DTE, out isRealSolution ) )
                                    {
                                        MessageBox.Show("No Solution Created, cannot unfold selected Blueprint",
                                                        "Unfolding Cancelled", MessageBoxButtons.OK);
                                        break;
                                    }
                                    else
                                    {
                                        // A solution that can be expanded into but is not a real
                                        // solution is prepared for management before any item is
                                        // added to it.
                                        if (!isRealSolution)
                                            BPMServices.PrepareSolutionForManagement(context.DTE);
                                    }
                            }
                            else
                            {
                                if (!isRealSolution)
                                    BPMServices.PrepareSolutionForManagement(context.DTE);
                            }
                            // Every checked item is run, in list order, whether or not it was
                            // configured before; no tag is written afterwards.
                            foreach (BlueprintsExplorerUX.RepositoryListItem li in ux.masterList)
                            {
                                if(li.isChecked)
                                {
                                    configureOneRepositoryConfig(li);
                                }
                            }
                        }
                        break;
                    }
				// Any other command name is treated as a configuration command type; the UI
				// service is kept so the configure and undo helpers can pass it into
				// BPMActionArgs.
				default:
					_context = context;
					if( null != _context )
						_UIService = context.UI;
					else
						_UIService = null;
					_target = context.Target;
					// buildList sets isConfigured from the saved tag; the dialog then changes only
					// isChecked.
					List<MultiSelectUX.ListItem> list = buildList(command,context.Target);
					MultiSelectUX multiUx = new MultiSelectUX(list);
					DialogResult result = multiUx.ShowDialog();

					if (result == DialogResult.OK)
					{
						//see if any changes were made
						foreach (MultiSelectUX.ListItem li in list)
						{
							// Only items whose state changed are processed: not configured and now
							// checked means configure, configured and now unchecked means undo.
							// writeTag runs after the loop so that undo GUIDs reported during
							// configuration are saved too.
							if (li.isConfigured != li.isChecked)
							{
								processOneConfiguration(li, false);
							}
						}

						//write the checked configurations to the tag
						writeTag( list );
					}
					break;
			}
		}

        /// <summary>
        /// With deleteFlag false, a newly checked item is configured and a newly unchecked one is
        /// undone; with deleteFlag true, a newly checked item goes to deleteOneConfig and a newly
        /// unchecked one is left alone.
        /// </summary>
        private void processOneConfiguration(MultiSelectUX.ListItem li, bool deleteFlag)
        {
            if (li.isChecked != li.isConfigured)
            {
                if (li.isChecked)
                {
                    if (deleteFlag)
                        deleteOneConfig(li);
                    else
                        configureOneConfig(li);
                }
                else  //!li.isChecked && li.isConfigured: we need to undo
                {
                    //NOTE: currently, this code assumes deleteFlag==false
                    if (!deleteFlag)
                    {
                        undoOneConfig(li);
                    }
                }
            }
        }
        /// <summary>
        /// deleteFlag is not consulted; the item is always configured.
        /// </summary>
        private void processOneFactoryConfiguration(FactorySelectUX.ListItem li, bool deleteFlag)
        {
            configureOneFactoryConfig(li);
        }

		/// <summary>
		/// Rebuilds the whole record from the checked items only, so an item unchecked and undone
		/// in this session drops out of the tag, and its undo GUID with it.
		/// </summary>
		private void writeTag( List<MultiSelectUX.ListItem> list)
		{
			BPMMulti multi = new BPMMulti();
			ArrayList entries = new ArrayList();

			foreach (MultiSelectUX.ListItem li in list)
			{
				if (li.isChecked)  //we don't want it if it's not checked
				{
					BPMMultiItem entry = new BPMMultiItem();
					entry.config = li.GUID;
					entry.undo = li.UndoGuid;
					entries.Add(entry);
				}
			}

			//move to array
			multi.item = new BPMMultiItem[entries.Count];
			// The ArrayList is copied into the typed array that BPMMulti exposes for
			// XmlSerializer.
			for (int n = 0; n < entries.Count; n++)
			{
				multi.item[n] = (BPMMultiItem)entries[n];
			}

			//serialize
			StringBuilder output = new StringBuilder();
			StringWriter writer = new StringWriter(output);
			XmlSerializer ser = new XmlSerializer(multi.GetType());

			ser.Serialize(writer, multi);


			// Written under the same guid and tagBase that buildList reads, replacing the previous
			// record.
			BPMServices.SetXMLString(myGuid, tagBase, _target, output.ToString());
		}
 
        private void writeFactoryTag(List<FactorySelectUX.ListItem> list)
        {
           
        }
       
        #endregion

        #region Helpers
        //this is the configuration currently being applied -- used by the async callback below
        MultiSelectUX.ListItem currentItem = null;
        /// <summary>
        /// Used by BPMEventCallback only when currentItem is null.
        /// </summary>
        FactorySelectUX.ListItem currentFactoryItem = null;


		/// <summary>
		/// These three fields are set by execute and read by every configure and undo helper.
		/// </summary>
		private BPMContextBase _context = null;
		private IUIService _UIService = null;
		private System.Object _target = null;

        // Internal Method to do UnConfiguration
        private void undoOneConfig(MultiSelectUX.ListItem li)
        {
            // call in to BPMServices to invoke the external UnConfiguration
            // try to undo from preloaded UndoGuid

            if (!String.IsNullOrEmpty(li.UndoGuid))
            {
                // An empty UndoGuid means nothing can be undone. A malformed GUID string makes the
                // constructor throw, and the undo is then skipped without any message. No event
                // callback is attached here.
                try
                {
                    BPMServices.Log("UNDO package: " + li.description);
                    Guid g = new Guid(li.UndoGuid);
                    BPMServices.BPMAction(new BPMActionArgs(g, _target, _UIService));
                }
                catch (FormatException)
                {
                    // ignore the exception
                }
                catch (OverflowException)
                {
                    // ignore the exception
                }
            }
        }

        private void deleteOneConfig(MultiSelectUX.ListItem li)
        {
        }

        /// <summary>
        /// currentItem is set before the action so an UndoConfiguration event raised during it is
        /// stored on this item. li.GUID comes from Guid.ToString in buildList, so it parses.
        /// </summary>
        private void configureOneConfig(MultiSelectUX.ListItem li)
        {
            // call in to BPMServices to invoke the external configuration extension

            currentItem = li;  //using this for the async callback

            BPMServices.Log( "CONFIG package: " + li.description );
            BPMActionArgs args = new BPMActionArgs(new Guid(li.GUID), _target, _UIService);
            args.BPMEvent = new BlueprintsEvent(this.BPMEventCallback);
            BPMServices.BPMAction(args);
        }

        /// <summary>
        /// Same rules as undoOneConfig, applied to a factory item.
        /// </summary>
        private void undoOneFactoryConfig(FactorySelectUX.ListItem li)
        {
            // call in to BPMServices to invoke the external UnConfiguration
            // try to undo from preloaded UndoGuid
            if (!String.IsNullOrEmpty(li.UndoGuid))
            {
                try
                {
                    BPMServices.Log("UNDO factory: " + li.description);
                    Guid g = new Guid(li.UndoGuid);
                    BPMServices.BPMAction(new BPMActionArgs(g, _target, _UIService));
                }
                catch (FormatException)
                {
                    // ignore the exception
                }
                catch (OverflowException)
                {
                    // ignore the exception
                }
            }
        }

        private void deleteOneFactoryConfig(FactorySelectUX.ListItem li)
        {
        }

        /// <summary>
        /// BPMEventCallback prefers currentItem whenever it is non-null, so the undo GUID lands
        /// here only if no configuration item was run earlier on this instance.
        /// </summary>
        private void configureOneFactoryConfig(FactorySelectUX.ListItem li)
        {
            // call in to BPMServices to invoke the external Configure extension
            currentFactoryItem = li;

            BPMServices.Log("CONFIG factory: " + li.description);
            BPMActionArgs args = new BPMActionArgs(new Guid(li.GUID), _target, _UIService);
            args.BPMEvent = new BlueprintsEvent(this.BPMEventCallback);
            BPMServices.BPMAction(args);
        }

        /// <summary>
        /// The action targets the DTE solution rather than _target, gets the full context, and
        /// registers no callback, so no undo GUID is captured.
        /// </summary>
        private void configureOneRepositoryConfig(BlueprintsExplorerUX.RepositoryListItem li)
        {
            BPMServices.Log("CONFIG factory: " + li.description);
            BPMActionArgs args = new BPMActionArgs(new Guid(li.GUID), _context.DTE.Solution, _UIService);
            args.Context = _context;
            BPMServices.BPMAction(args);
        }

        /// <summary>
        /// Produces one entry per lookup entry; saved entries whose GUID no longer appears in the
        /// lookup are dropped. Matching is by exact string, so it depends on the tag holding GUIDs
        /// in the same text form that Guid.ToString produces.
        /// </summary>
        private List<MultiSelectUX.ListItem> buildList(string commandType, System.Object target)
        {
            // build list of possible Configuration extensions from SDT
            List<MultiSelectUX.ListItem> list = new List<MultiSelectUX.ListItem>();

            BPMCommandTypeLookup cmds = new BPMCommandTypeLookup(commandType);

            // check tag to see what we did last time
            string tag = BPMServices.GetXMLString(myGuid, tagBase, target);

            StringReader tReader = null;
            BPMMulti multi = null;
            try
            {
                if (!String.IsNullOrEmpty(tag))
                {
                    tReader = new StringReader(tag);
                    XmlSerializer ser = new XmlSerializer(typeof(BPMMulti));
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // DTDs are ignored and no resolver is set, so reading the tag never loads
                    // external resources.
                    settings.DtdProcessing = DtdProcessing.Ignore;
                    settings.XmlResolver = null;
                    multi = (BPMMulti)ser.Deserialize(XmlReader.Create(tReader, settings));
                    // Closed and set to null on success so finally does not close it again; if
                    // deserialization throws, finally closes it and the exception reaches the
                    // caller.
                    tReader.Close();
                    tReader = null;
                }
                else
                {
                    multi = new BPMMulti();
                }

                // An empty tag, or one with no item elements, leaves item null; the empty array
                // lets the matching loop run zero times.
                if (null == multi.item)
                {
                    multi.item = new BPMMultiItem[0];
                }

                foreach (BPMCommandTypeLookup li in cmds)
                {
                    MultiSelectUX.ListItem item = new MultiSelectUX.ListItem();

                    // build up the initial pick list
                    item.description = li.Description;
                    item.GUID = li.Key.ToString();

                    // mark lines with previous configurations
                    foreach (BPMMultiItem item2 in multi.item)
                    {
                        // The first saved entry with the same GUID wins; later duplicates are
                        // ignored.
                        if (item2.config == item.GUID)
                        {
                            item.isConfigured = true;
                            item.UndoGuid = item2.undo;
                            break;
                        }
                    }
                    list.Add(item);
                }
            }
            finally
            {
                if (null != tReader)
                    tReader.Close();
            }
            return list;
        }

        /// <summary>
        /// Same as buildList, but reads the FactoryConfig tag and fills in each item's overview
        /// file.
        /// </summary>
        private List<FactorySelectUX.ListItem> buildFactoryList(string commandType, System.Object target)
        {
            // build list of possible Configuration extensions from SDT
            List<FactorySelectUX.ListItem> list = new List<FactorySelectUX.ListItem>();

            BPMCommandTypeLookup cmds = new BPMCommandTypeLookup(commandType);

            // check tag to see what we did last time
            string tag = BPMServices.GetXMLString(myGuid, factoryTagBase, target);

            StringReader tReader = null;
            BPMMulti multi = null;
            try
            {
                if (!String.IsNullOrEmpty(tag))
                {
                    tReader = new StringReader(tag);
                    XmlSerializer ser = new XmlSerializer(typeof(BPMMulti));
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.DtdProcessing = DtdProcessing.Ignore;
                    settings.XmlResolver = null;
                    multi = (BPMMulti) ser.Deserialize(XmlReader.Create(tReader, settings));
                    tReader.Close();
                    tReader = null;
                }
                else
                {
                    multi = new BPMMulti();
                }

                if (null == multi.item)
                {
                    multi.item = new BPMMultiItem[0];
                }

                foreach (BPMCommandTypeLookup li in cmds)
                {
                    FactorySelectUX.ListItem item = new FactorySelectUX.ListItem();

                    // build up the initial pick list
                    item.description = li.Description;
                    item.GUID = li.Key.ToString();
                    // Empty string when no overview can be found for this entry.
                    item.overviewFile = resolveOverviewPathname(li.Owner, li.Command);

                    // mark lines with previous configurations
                    foreach (BPMMultiItem item2 in multi.item)
                    {
                        if (item2.config == item.GUID)
                        {
                            item.isConfigured = true;
                            item.UndoGuid = item2.undo;
                            break;
                        }
                    }
                    list.Add(item);
                }
            }
            finally
            {
                if (null != tReader)
                    tReader.Close();
            }
            return list;
        }

        /// <summary>
        /// Same as buildFactoryList, and also records the command name on each item.
        /// </summary>
        private List<BlueprintsExplorerUX.RepositoryListItem> buildRepositoryList(string commandType, System.Object target)
        {
            // build list of possible Configuration extensions from SDT
            List<BlueprintsExplorerUX.RepositoryListItem> list = new List<BlueprintsExplorerUX.RepositoryListItem>();

            BPMCommandTypeLookup cmds = new BPMCommandTypeLookup(commandType);

            // check tag to see what we did last time
            string tag = BPMServices.GetXMLString(myGuid, factoryTagBase, target);

            StringReader tReader = null;
            BPMMulti multi = null;
            try
            {
                if (!String.IsNullOrEmpty(tag))
                {
                    tReader = new StringReader(tag);
                    XmlSerializer ser = new XmlSerializer(typeof(BPMMulti));
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.DtdProcessing = DtdProcessing.Ignore;
                    settings.XmlResolver = null;
                    multi = (BPMMulti)ser.Deserialize(XmlReader.Create(tReader, settings));
                    tReader.Close();
                    tReader = null;
                }
                else
                {
                    multi = new BPMMulti();
                }

                if (null == multi.item)
                {
                    multi.item = new BPMMultiItem[0];
                }

                foreach (BPMCommandTypeLookup li in cmds)
                {
                    BlueprintsExplorerUX.RepositoryListItem item = new BlueprintsExplorerUX.RepositoryListItem();

                    // build up the initial pick list
                    item.description = li.Description;
                    item.GUID = li.Key.ToString();
                    item.overviewFile = resolveOverviewPathname(li.Owner, li.Command);
                    item.key = commandType;

                    // mark lines with previous configurations
                    foreach (BPMMultiItem item2 in multi.item)
                    {
                        if (item2.config == item.GUID)
                        {
                            item.isConfigured = true;
                            item.UndoGuid = item2.undo;
                            break;
                        }
                    }
                    list.Add(item);
                }
            }
            finally
            {
                if (null != tReader)
                    tReader.Close();
            }
            return list;
        }

        /// <summary>
        /// Only UndoConfiguration events are used; their GUID becomes the undo GUID of whichever
        /// item is being configured, and writeTag later saves it.
        /// </summary>
        private void BPMEventCallback(BlueprintsEventArgs args)
        {
            if (args.EventType == BPMEventType.UndoConfiguration)
            {
                // store the Undo GUID in the current Configuration being run
                if (null != currentItem)
                    currentItem.UndoGuid = args.GUID.ToString();
                else
                    currentFactoryItem.UndoGuid = args.GUID.ToString();
            }
        }

        /// <summary>
        /// Returns the text between the first "{" and the first "}", e.g. "run {Web_Params.xml}"
        /// gives i=4, j=19, so Substring(5, 14) is "Web_Params.xml". With no braces, or "}" before
        /// "{", the result is null.
        /// </summary>
        private string parseParamFilename(string inSTR)
        {
            // extract the filename between the braces

            string result = null;
            int i = inSTR.IndexOf("{");
            int j = inSTR.IndexOf("}");

            if (0 < (j - i))
            {
                result = inSTR.Substring(i + 1, j - i - 1);
            }

            return result;
        }

        /// <summary>
        /// The first line of the workflow file, trimmed, names the overview file. A missing file or
        /// an empty one throws; resolveOverviewPathname catches that.
        /// </summary>
        private string overviewFNFromWorkflowPN(string pname)
        {
            string result = null;
            StreamReader input = null;

            try
            {
                input = new StreamReader(pname);
                result = input.ReadLine().Trim();
            }
            finally
            {
                if (null != input)
                    input.Close();
            }
            return result;
        }

        /// <summary>
        /// Cuts at the first occurrence of the params suffix; a name without it gives null.
        /// </summary>
        private string workflowFNFromParamFileFN(string paramName)
        {
            string result = null;
            int kill = paramName.IndexOf(_paramFileEpilog);
            if (-1 != kill)
            {
                result = paramName.Substring(0, kill) + _workflowFileEpilog;
            }

            return result;
        }

        /// <summary>
        /// Chains parseParamFilename, workflowFNFromParamFileFN and overviewFNFromWorkflowPN,
        /// resolving both file names against the owner's content folder. The result is empty when
        /// the command has no braced name or when any step throws.
        /// </summary>
        private string resolveOverviewPathname(Guid owner, string command)
        {
            string result = String.Empty;

            try
            {
                // find the _Params file named in the command, then its workflow file,
                // whose first line names the overview file
                string pFName = parseParamFilename(command),
                       oPName = null;

                if (null != pFName)
                {
                    pFName = workflowFNFromParamFileFN(pFName);
                    oPName = BPMServices.ContentFilePathname(pFName, owner);
                    if (null != (pFName = overviewFNFromWorkflowPN(oPName)))
                    {
                        result = BPMServices.ContentFilePathname(pFName, owner);
                    }
                }
            }
            catch (System.Exception) // any exception at all: no overview
            {
                result = String.Empty;
            }

            return result;
        }
        #endregion
    }
}
