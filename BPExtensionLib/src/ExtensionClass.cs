using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.SoftwareFactories.Blueprints;
using EnvDTE;
using VSLangProj;

namespace BPExtensionLib
{
    /// <summary>
    /// Guidance extension that handles the "INIT" command only. It configures the named project's
    /// assembly name and post-build copy step, records the parent configuration location, and fills
    /// placeholder names into the template sources.
    /// </summary>
    public class ExtensionClass : BPMExtensionBase
    {
        // The variable command will be the GUID and value defined in your recipe. The context will
        // always be the DslPackage, as this is the command definition we are defining for.  You can use
        // the Context object to provide access to model elements and property store items,
        // BlueprintActionContext to provide access to blueprint declaration artifacts which
        // are defined in your recipe.
        public override void execute(string command, Microsoft.SoftwareFactories.Blueprints.BPMContextBase context)
        {
            Project projectToGenerateExtensionClass;
            //Find project based on command GUID value
            switch (command)
            {
                case "INIT":
                    // Stays null if no solution project has the predefined name.
                    projectToGenerateExtensionClass = null;
                    //we have one project parameter
                    string projectName = context.Solution["BPMPredefinedProjectName"].Value;
                    foreach (Project proj in context.DTE.Solution.Projects)
                    {
                        if (proj.Name == projectName)
                        {
                            projectToGenerateExtensionClass = proj;
                            break;
                        }
                    }
                    break;
                default:
                    // Any command other than "INIT" leaves the project untouched.
                    return;
            }
            if (projectToGenerateExtensionClass == null)
            {
                MessageBox.Show("projectToGenerateExtensionClass == null");
                return;
            }

            //get project where we need to run guidance and get id of project
            VSProject project = projectToGenerateExtensionClass.Object as VSProject;

            //see internals of project
            EnvDTE.Property assemblyNameProp = projectToGenerateExtensionClass.Properties.Item("AssemblyName");
            EnvDTE.Property PostBuildEvent = projectToGenerateExtensionClass.Properties.Item("PostBuildEvent");

            //invalidate Value of properties
            string BlueprintName = null;
            string BlueprintFullName = null;
            // Solution entries may be absent, so each is null-checked before reading Value.
            if (context.Solution["BPFactoryBlueprintName"] != null) BlueprintName = context.Solution["BPFactoryBlueprintName"].Value;
            if (context.Solution["BPFactoryBlueprintFullName"] != null) BlueprintFullName = context.Solution["BPFactoryBlueprintFullName"].Value;
            //try init property to Blueprint name
            if ((assemblyNameProp == null)) MessageBox.Show("assemblyNameProp == null");
            if ((PostBuildEvent == null)) MessageBox.Show("PostBuildEvent == null");
            
            //get value of "BPFactoryBlueprintName" value we defined in UserProperty;
            if (context.Solution["BPFactoryBlueprintName"] != null) BlueprintName = context.Solution["BPFactoryBlueprintName"].Value;

            //init property value as name of project where we will generate artifacts
            if ((BlueprintName != null))
            {
                // For example, "Foo" gives the assembly name "Foo.ExtensionClass".
                assemblyNameProp.Value = BlueprintName + ".ExtensionClass";
            }
            else MessageBox.Show("BlueprintName == null");

            if ((BlueprintFullName != null) && (PostBuildEvent != null))
            {
                //"copy "$(TargetDir)RecipeTraceabilityVS2008.BPExtensionProj.dll" "$(TargetDir)..\..\..\..\RecipeTraceabilityVS2008.Blueprint\extensions" /y"

                string sub2 = Path.GetDirectoryName(BlueprintFullName);
                // The last folder of sub2 with its leading separator, e.g. "C:\a\Sol\Bp\Bp.csproj"
                // gives sub2 "C:\a\Sol\Bp" and sub3 "\Bp".
                string sub3 = sub2.Replace(Path.GetDirectoryName(sub2), "");

                // The parent path with the grandparent path removed, e.g. "C:\a\Sol" minus "C:\a"
                // gives "\Sol". Like sub3, it keeps its leading separator, and Replace removes
                // every occurrence of the removed text.
                string sub1 = Path.GetDirectoryName(sub2).Replace(Path.GetDirectoryName(Path.GetDirectoryName(sub2)), "");

                string extensionName = BlueprintName + ".ExtensionClass.dll";
                // Continuing the example with BlueprintName "Foo", this gives: copy
                // "$(TargetDir)Foo.ExtensionClass.dll"
                // "$(TargetDir)..\..\..\..\\Sol\Bp\extensions" /y
                PostBuildEvent.Value = @"copy ""$(TargetDir)" + extensionName + @""" ""$(TargetDir)..\..\..\..\" + sub1 + sub3 + @"\extensions"" /y";
 
                //sets property that are prefeined in recipe and can be overriden by user before execution.
                string projectDir = Path.GetDirectoryName(projectToGenerateExtensionClass.FileName);
                // The path is relative to this project's folder, e.g. projectDir +
                // "\..\..\Sol\Bp".
                string relPath = @"..\..\" + sub1 + sub3;
                string path = projectDir + Path.DirectorySeparatorChar + relPath;
                // The second indexer argument is passed as true here, unlike the plain Solution
                // lookups, so the value can be set even if the entry did not exist before.
                context.Project["LocationOfParentConfig", true].Value = path;
            }
            else MessageBox.Show("BlueprintProjectName == null");

            // create new files and remove old one
            string projectDirectoryT4Library = Path.GetDirectoryName(projectToGenerateExtensionClass.FullName);


            foreach (ProjectItem fileT4 in projectToGenerateExtensionClass.ProjectItems)
            {
                //do this only for specific .cs file which will be our ExtensionClass.cs
                if (fileT4.Name.EndsWith("ExtensionClass.cs"))
                {
                    string text = LoadFileAsString(Path.Combine(projectDirectoryT4Library, fileT4.Name));


                    //get rid of generic name of namespace which is declared in manifest...
                    text = text.Replace("YourNameSpace", projectToGenerateExtensionClass.Name);
                    text = text.Replace("YourBlueprintName", BlueprintName);

                    WriteFileFromString(Path.Combine(projectDirectoryT4Library, fileT4.Name), text);

                    // Adds the rewritten file to get a ProjectItem that can be opened in the
                    // primary view.
                    ProjectItem p = projectToGenerateExtensionClass.ProjectItems.AddFromFile(Path.Combine(projectDirectoryT4Library, fileT4.Name));
                    EnvDTE.Window w = p.Open(EnvDTE.Constants.vsViewKindPrimary);
                    w.Visible = true;
                    break;
                }
            }

            // A separate pass is needed because the first loop stops at its first match.
            foreach (ProjectItem fileT4 in projectToGenerateExtensionClass.ProjectItems)
            {
                if (fileT4.Name.EndsWith("T4Helper.cs"))
                {
                    string text = LoadFileAsString(Path.Combine(projectDirectoryT4Library, fileT4.Name));
                    //fix namespace
                    text = text.Replace("YourNameSpace", projectToGenerateExtensionClass.Name);
                    WriteFileFromString(Path.Combine(projectDirectoryT4Library, fileT4.Name), text);
                    break;
                }
            }

            // Refreshes the project after the files were rewritten on disk.
            project.Refresh();
        }

        // Reads a file and returns contents as a string
        protected string LoadFileAsString(String fileName)
        {
            // A read failure reaches the caller, so no file is written back empty.
            string result = "";
            StreamReader reader = null;

            try { // Load template into a StreamReader
                reader = new StreamReader(fileName);

                result = reader.ReadToEnd();

            } catch { // pass it on
                throw;
            } finally {
                try { // Clean up...
                    // Close is guarded so a failure during cleanup cannot replace the returned
                    // result.
                    if (null != reader) reader.Close();
                } catch { // Ignore any exceptions that might occur
                }
            }

            return result; // Return the data
        }
        // Writea a string into a file
        private void WriteFileFromString(string pathname, string newContents)
        {
            // Any exception is rethrown after disposal, so a failed write reaches the caller.
            StreamWriter streamWriter = null;

            try
            {
                // Create new file
                streamWriter = File.CreateText(pathname);

                // Write the stream
                streamWriter.Write(newContents);

                // Clean up...
                streamWriter.Close();

            }
            catch (Exception e)
            {
                //Clean up...
                if (null != streamWriter) streamWriter.Dispose();

                // Bubble exception to parent...
                throw (e);
            }
        }

    }
}
