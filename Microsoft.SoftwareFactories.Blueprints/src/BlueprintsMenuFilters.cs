/*
 * Answers the visibility questions that GetMenuList asks for the built-in rule names.
 * FilterSupported says whether a rule name, with any '=value' stripped, is one it knows. Visible
 * then checks that rule against the current selection, taken from the MenuListArgs type and
 * object, and against the extra '|'-separated parts of the argument. GetProjectGuid asks the
 * solution service for a project's ID GUID, which the ThisProject rule uses.
 */
using System;

using EnvDTE;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.OLE.Interop;

namespace Microsoft.SoftwareFactories.Blueprints
{
    public class BlueprintsMenuFilters : IMenuFilter
    {
        #region IMenuFilter Members

        public BlueprintsMenuFilters()
        {
        }


        /// <summary>
        /// customArg is the rule, then '|', then the package argument; an unknown rule name leaves
        /// the result false.
        /// </summary>
        public bool Visible(BASMParams theParams, MenuListArgs mlArgs, String customArg)
        {
	        bool retVal = false;
            string[] filters;

            string customFilter = "";

            filters = customArg.Split('|');
            if (filters[0].Contains("="))
            {
                // Example: "FileType=.cs" gives rule "FileType" and value ".cs"; only the text
                // between the first and second '=' is kept as the value.
                string[] fe = filters[0].Split('=');
                filters[0] = fe[0];
                customFilter = fe[1];
            }

            // clear our the objects we might use below to get and sanity check these things
            Project selectedProject = null;
            ProjectItem selectedProjectItem = null;
            Solution selectedSolution = null;

            // The name the rules match: a project's unique name, the solution's file name or an
            // item's name, depending on the request type. It stays empty for other types.
            string selected = string.Empty;

            // Make sure the DTE has sent us the right type of object based on the mlArgs.Type

            if (mlArgs.Type == dteType.DTEobj_PROJECT_ITEM)
            {
                // A project-item request whose selected object is not a Project hides the entry
                // for every rule.
                selectedProject = mlArgs.Selected as EnvDTE.Project;
                if (selectedProject == null) return false;
                selected = selectedProject.UniqueName;
             }

            // Only this branch sets selectedSolution, so the Solution rule can be true only for
            // solution requests.
            if (mlArgs.Type == dteType.DTEobj_SOLUTION)
            {
                selectedSolution = mlArgs.Dte.Solution;
                selected = selectedSolution.FileName;
            }

            if (mlArgs.Type == dteType.DTEobj_ITEM)
            {
                selectedProjectItem = mlArgs.Selected as EnvDTE.ProjectItem;
                selected = selectedProjectItem.Name;
            }


            switch (filters[0])
            {
                case "Solution":
                    retVal = selectedSolution != null;
                    break;
                case "Project":
                case "BPM.ShowOnProject":
                    // Without a value any project matches; with one, the unique name must equal
                    // it, ignoring case.
                    if (customFilter == string.Empty)
                        retVal = selectedProject != null;
                    else
                        retVal = selectedProject != null && selected.ToLower() == customFilter.ToLower();
                    break;
                case "ThisProject":
                case "BPM.ShowOnThisProject":
                    if (selectedProject == null) return false;

                    // Index 6 is argument part 5, because of the join in GetMenuList; a unique
                    // name equal to it, ignoring case, is enough.
                    if (selected.ToLower() == filters[6].ToLower()) return true;

                    // For this one project kind, the ID GUID from the solution service is compared
                    // with argument part 2, ignoring case. Other projects compare their
                    // BPM2PackageID global with it exactly.
                    if (selectedProject.Kind.ToUpper() == "{C860DE08-A771-4B56-813E-6314EFB598EF}")
                    {
                        string guid = GetProjectGuid(mlArgs.Dte, selectedProject).ToString();
                        if (guid.ToLower() == filters[3].ToLower()) return true;
                    }
                    else if (selectedProject.Globals != null)
                    {
                        string packageID = selectedProject.Globals["BPM2PackageID"] as string;
                        if (packageID == filters[3]) return true;
                    }
                    return false;
                case "File":
                case "BPM.ShowOnFile":
                    if (selectedProjectItem == null) return false;
                    // File compares the whole item name and FileType compares its ending, both
                    // ignoring case.
                    retVal = selected.ToLower() == customFilter.ToLower(); 
                    break;
                case "FileType":
                case "BPM.ShowOnFileEndingWith":
                    if (selectedProjectItem == null) return false;
                    retVal = selected.ToLower().EndsWith(customFilter.ToLower());
                    break;
                case "Folder":
                case "BPM.ShowOnFolder":
                    // Anything but a project item whose parent is a project is not a folder, and
                    // the rule returns false for it.
                    bool notFolder = mlArgs.Type == dteType.DTEobj_PROJECT_ITEM ? ((mlArgs.Selected as Project).ParentProjectItem as Project == null) : true;

                    if (notFolder) return false;
                    retVal = selected.ToLower() == customFilter;
                    break;

                case "FolderEndingWith":
                case "BPM.ShowOnFolderEndingWith":
                    bool notFolderEndingWith = mlArgs.Type == dteType.DTEobj_PROJECT_ITEM ? ((mlArgs.Selected as Project).ParentProjectItem as Project == null) : true;

                    if (notFolderEndingWith) return false;
                    retVal = selected.ToLower().EndsWith(customFilter);
                    break;

                case "Writable":
                case "BPM.ShowOnFileWritable":
                    try
                    {
                        // Uses the pathname from the request rather than the selected name, and
                        // any exception from reading the file hides the entry.
                        System.IO.FileInfo theFile = new System.IO.FileInfo(mlArgs.Pathname);
                        retVal = !theFile.IsReadOnly;
                    }
                    catch
                    {
                        retVal = false;
                    }
                    break;
            }

            return retVal;
        }


        /// <summary>
        /// GetMenuList sends a name rejected here to the blueprint's resources, so this list must
        /// match the names Visible handles.
        /// </summary>
        public bool FilterSupported(String filterName)
        {
            bool retVal = false;
            string filter = filterName;
            // "File=a.cs" is checked as "File"; names match case-sensitively, and anything else
            // returns false.
            if (filterName.Contains("="))
            {
                string[] filters = filterName.Split('=');
                filter = filters[0];
            }

            switch (filter)
            {
                case "Solution":
                    retVal = true;
                    break;
                case "Project":
                case "BPM.ShowOnProject":
                    retVal = true;
                    break;
                case "ThisProject":
                case "BPM.ShowOnThisProject":
                    retVal = true;
                    break;
                case "File":
                case "BPM.ShowOnFile":
                    retVal = true;
                    break;
                case "FileType":
                case "BPM.ShowOnFileEndingWith":
                    retVal = true;
                    break;
                case "Folder":
                case "BPM.ShowOnFolder":
                    retVal = true;
                    break;
                case "FolderEndingWith":
                case "BPM.ShowOnFolderEndingWith":
                    retVal = true;
                    break;
                case "Writable":
                case "BPM.ShowOnFileWritable":
                    retVal = true;
                    break;
            }
            return retVal;
        }

        public Guid GetProjectGuid(DTE dte, Project project)
        {
            // The DTE object is wrapped as an OLE service provider to reach the solution service.
            IVsSolution solution =
                new ServiceProvider(dte as Microsoft.VisualStudio.OLE.Interop.IServiceProvider).GetService(typeof(SVsSolution))
                    as IVsSolution;

            IVsHierarchy hierarchy = null;
            // The project is found by its full path name; if no hierarchy is found, the method
            // returns Guid.Empty.
            solution.GetProjectOfUniqueName(project.FullName, out hierarchy);

            if(hierarchy != null)
                try
                {
                    Guid guid;
                    // Reads the project ID GUID from the hierarchy root; an exception also falls
                    // back to Guid.Empty.
                    hierarchy.GetGuidProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ProjectIDGuid, out guid);
                    return guid;
                }
                catch
                {
                }

            return Guid.Empty;
        }

        #endregion
    }
}
