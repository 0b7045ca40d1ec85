/*
 * Turns a blueprint's parameter file into the context-menu entries shown for the current
 * selection. BPMPluginPackageInfo returns a MenuFactory only for menu-list requests, and passes it
 * a '|'-separated argument whose first two parts name the content file and its owner GUID.
 * GetMenuList reads and parses that file. It runs each menu's comma-separated visibility rules
 * through IMenuFilter objects, trying the built-in filter first and then the blueprint's own
 * resources. It then resolves each visible menu's command to a GUID, which BPMMenuItem exposes. An
 * unknown rule or command, any exception, or an empty result yields null instead of a list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using System.Resources;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using VSConstants = Microsoft.VisualStudio.VSConstants;

using BlueprintsMenuTypes;

[assembly: AssemblyVersion("1.0.0.0")]

namespace Microsoft.SoftwareFactories.Blueprints
{
    /// <summary>
    /// The host asks this class for package data; it keeps the raw argument string and passes it to
    /// MenuFactory unchanged.
    /// </summary>
    public class BPMPluginPackageInfo : IPackageInfo
    {
        /// <summary>
        /// Expected as '|'-separated parts: part 0 is a content file name, part 1 a GUID string,
        /// and later parts are read by the filters. It stays null after the parameterless
        /// constructor, in which case GetMenuList ends in its catch and returns null.
        /// </summary>
        private string paramFileNameAndOwnerGuid;

        public BPMPluginPackageInfo()
        {
        }

        public BPMPluginPackageInfo(String paramFileNameAndOwnerGuid)
        {
            this.paramFileNameAndOwnerGuid = paramFileNameAndOwnerGuid;
        }

        /// <summary>
        /// Only MenuList requests get an object; every other request type returns null.
        /// </summary>
        public Object PIObjectRequest(IPackageInfoRequestType type)
        {
            switch (type)
            {
                case IPackageInfoRequestType.MenuList:
                    return new MenuFactory(paramFileNameAndOwnerGuid);
                default:
                    break;
            }
            return null;
        }    
    }

    /// <summary>
    /// One menu entry, made of a command GUID held as text plus a caption.
    /// </summary>
    public class BPMMenuItem : IPIMenuItem
    {
        internal string action = string.Empty;
        internal string text = string.Empty;

        internal BPMMenuItem()
        {
        }

        internal BPMMenuItem(string act, string txt)
        {
            action = act;
            text = txt;
        }


        #region IMenuItem Members

        /// <summary>
        /// Parsed on every read, so stored text that is not a GUID makes this getter throw.
        /// </summary>
        public Guid MenuAction
        {
            get { return new Guid(action); }
        }

        public string MenuText
        {
            get { return text; }
        }

        /// <summary>
        /// Every entry reports the same priority, 0.
        /// </summary>
        public byte Priority
        {
            get { return 0; }
        }
        #endregion
    }

    public class MenuFactory : IPIMenuList
    {
        private string argValue;

        public MenuFactory(string args)
        {
            argValue = args;
        }

        /// <summary>
        /// Returns null rather than an empty list when no menu survives, when the file has no
        /// menus, or on any failure, so callers must check for null. One bad rule or command aborts
        /// the whole list, not just that entry.
        /// </summary>
        public List<IPIMenuItem> GetMenuList(MenuListArgs MLargs)
        {
            List<IPIMenuItem> mis = new List<IPIMenuItem>();

            try
            {

                // Example: "a.xml|{guid}|..." gives file name "a.xml" and the owner GUID; fewer
                // than two parts, or a malformed GUID, throws and ends in the catch below.
                string[] blueprintInfo = argValue.Split('|');
                string paramPathname = BPMServices.ContentFilePathname(blueprintInfo[0], new Guid(blueprintInfo[1]));
                StreamReader sr = new StreamReader(paramPathname);
                string paramStr = sr.ReadToEnd();
                sr.Close();

                // All later lookups of menus, resources and commands read this parsed object.
                BASMParams theParams = new BASMParamsLib(paramStr).BPParams;

                if (theParams.menus != null && theParams.menus.Length > 0)
                {
                    foreach (BASMParamsMenu menu in theParams.menus)
                    {
                        // Gather the parameters for this menu item
                        string caption = menu.caption;
                        string command = menu.command;
                        string visible = menu.visibility;
                        bool visible_overall = true;

                        bool found = false;

                        // When DisableCustomMenuFilters is true, a rule the built-in filter does
                        // not know hides the entry instead of being looked up in the blueprint's
                        // resources.
                        bool doCustomMenuFilters = !BPMServices.IsRegKeyTrue("DisableCustomMenuFilters");
                        bool debugging = BPMServices.IsRegKeyTrue("MenuDebugging");

                        if (debugging)
                           BPMServices.Log("GetMenuList: " + menu.caption + " / " + menu.visibility + " / " + menu.command);

                        // See if  visbility criteria are even defined - assume no criteria if not
                        if (!string.IsNullOrEmpty(visible))
                        {
                            // Loop through all of the supported keywords for visibility, set the overall visibility
                            // to the boolean AND of all criteria for this dude
                            string[] filters = visible.Split(',');

                            // The built-in filter is fetched once per menu by a fixed resource
                            // GUID and is asked first about every rule.
                            object menuFilters = BPMServices.BPMGetResource(new Guid("6C723AFF-D7F7-486c-9F93-E0DF8A21FB14"));

                            foreach (string filter in filters)
                            {
                                // Example: visibility "Project,FileType=.cs" gives two rules, and
                                // the entry shows only when both pass.
                                IMenuFilter customMenuFilter = menuFilters as IMenuFilter;
                                bool filterSupported = customMenuFilter.FilterSupported(filter);
                                if (debugging && !filterSupported) BPMServices.Log("Custom Menu Filter Detected: " + filter);

                                if (!filterSupported)
                                {
                                    customMenuFilter = null;

                                    if (!doCustomMenuFilters)
                                    {
                                        BPMServices.Log("Custom Filters Disabled, ignoring this filter:" + filter);
                                        visible_overall = false;
                                    }
                                    else
                                    {
                                        // Resources are tried in file order, and those that are
                                        // not an IMenuFilter are skipped.
                                        if (theParams.resources != null && theParams.resources.Length > 0)
                                        {
                                            // The first resource that supports the rule wins.
                                            foreach (BASMParamsResource resource in theParams.resources)
                                            {
                                                object resourceObj = BPMServices.BPMGetResource(new Guid(resource.guid));

                                                customMenuFilter = resourceObj as IMenuFilter;
                                                if (customMenuFilter != null)
                                                {
                                                    if(debugging) BPMServices.Log("Checking with " + resource.id);
                                                    if (customMenuFilter.FilterSupported(filter))
                                                    {
                                                        break;
                                                    }
                                                    customMenuFilter = null;
                                                }
                                            }
                                            // Null when no resource supports the rule.
                                            if (customMenuFilter == null)
                                            {
                                                // An unmatched rule stops the whole list: the user
                                                // sees a message box and no entries are returned.
                                                BPMServices.Log("Couldn't find a resource which supported: " + filter + " as a menu filter");
                                                System.Windows.Forms.MessageBox.Show("Unknown menu filter: " + filter);
                                                return null;
                                            }
                                        }
                                        else
                                        {
                                            BPMServices.Log("Custom menu filter supplied: " + filter + " but no local resources found to support it");
                                            System.Windows.Forms.MessageBox.Show("Unknown menu filter: " + filter);
                                            return null;
                                        }
                                    }

                                }

                                // Skipped when the rule was unknown and custom filters are
                                // disabled, because visible_overall was already forced false.
                                if (customMenuFilter != null)
                                {
                                    if(debugging) BPMServices.Log("Checking visibility filter: " + filter);
                                    // The rule is joined to the full argument with '|', so
                                    // argument part k becomes index k+1 inside Visible; for
                                    // example, argument part 2 is read there as index 3.
                                    bool visible_arg = customMenuFilter.Visible(theParams, MLargs, filter + "|" + argValue);
                                    if(debugging) BPMServices.Log("Visibility filter returned: " + visible_arg.ToString());
                                    // Entries are shown only if every rule passes; an empty or
                                    // null visibility string has no rules, so the entry shows.
                                    visible_overall &= visible_arg;
                                }
                            }
                        }

                        if (visible_overall) // if this menu item should be visible under these conditions
                        {
                            // start of test whether command is a valid guid
                            found = false;
                            try
                            {
                                // A command that parses as a GUID is used directly, and storing
                                // guid.ToString() keeps MenuAction parseable. Non-GUID text
                                // throws, the throw is swallowed, and the code falls through to
                                // the name lookup.
                                Guid guid = new Guid(command);
                                if(debugging) BPMServices.Log("Adding caption: " + caption + " as GUID " + guid.ToString());
                                mis.Add(new BPMMenuItem(guid.ToString(), caption));
                                found = true;
                            }
                            catch
                            {
                            }

                            if (!found)
                            {
                                if (theParams.commands != null)
                                {
                                    // find the cmd within this param
                                    string cmdGuid = string.Empty;
                                    // The first command whose cmd equals the text exactly,
                                    // case-sensitively, wins, and its guid text is stored as is.
                                    foreach (BASMParamsCommand cmd in theParams.commands)
                                    {
                                        if (cmd.cmd == command)
                                        {
                                            cmdGuid = cmd.guid;
                                            break;
                                        }
                                    }
                                    // end of search for cmd

                                    if (cmdGuid != string.Empty)
                                    {
                                        if (debugging) BPMServices.Log("Adding caption: " + caption + " from command " + command + " GUID=" + cmdGuid);
                                        mis.Add(new BPMMenuItem(cmdGuid, caption));
                                    }
                                    else
                                    {
                                        BPMServices.Log("Unable to find command " + command + " for menu caption " + caption);
                                        System.Windows.Forms.MessageBox.Show("Unable to find command: " + command);
                                        // A command that cannot be resolved aborts the whole list
                                        // after a message box.
                                        return null;
                                    }
                                }
                                else
                                {
                                    BPMServices.Log("No commands to search for caption: " + caption + ", command=" + command);
                                    System.Windows.Forms.MessageBox.Show("No commands defined in this Blueprint: " + command);
                                    return null;
                                }
                            }
                        }
                    }
                    // An empty list falls through to the null return below.
                    if (mis.Count > 0)
                        return mis;
                }
            }
            catch (Exception )
            {
                // Any exception, such as a missing file, discards the entries collected so far.
                return null;
            }
            return null;
        }
    }
}
