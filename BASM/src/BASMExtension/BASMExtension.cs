/*
 * Runs one of three package actions against the open Visual Studio solution and sends any other
 * command name to the base extension. INSERT_PROJECT and FEEDBACK both read the package's params
 * file through ParamsOf. INSERT_PROJECT tags the project it adds with the owner's id in its
 * Globals, and UNDO removes the projects that carry that same tag, so UNDO depends on the tag
 * INSERT_PROJECT writes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using EnvDTE;

namespace Microsoft.SoftwareFactories.Blueprints
{
    /// <summary>
    /// Runs the canned commands that EVVADEX writes into every package's Commands.xml, on the
    /// package that BPMServices.BPMAction names in the context (its owner and params file).
    /// </summary>
    public class BASMExtension : BlueprintsCoreExtension
    {
        public override void execute(string command, BPMContextBase context)
        {
            switch (command)
            {
                case "INSERT_PROJECT":
                    {
                        // The package's project template unfolds into the solution as <proj_name>.
                        BASMParams param = ParamsOf(context);
                        string name = param.proj_name.value;
                        // An empty template_name value falls back to the project name plus
                        // _template.zip, so proj_name Orders gives Orders_template.zip.
                        string template = string.IsNullOrEmpty(param.template_name.value) ? name + "_template.zip" : param.template_name.value;
                        Solution solution = context.DTE.Solution;
                        // The last argument false adds the project to the open solution instead of
                        // closing it first.
                        Project project = solution.AddFromTemplate(BPMServices.ContentFilePathname(template, context.Owner),
                            Path.Combine(solution.FullName, name), name, false);
                        // UNDO compares against this exact string.
                        project.Globals["BPM2PackageID"] = context.Owner.ToString();
                        break;
                    }
                case "UNDO":
                    {
                        Solution solution = context.DTE.Solution;
                        // ToList takes the matching projects first, so removing them does not
                        // change the collection being looped over.
                        foreach (Project project in solution.Projects.Where(p => (string)p.Globals["BPM2PackageID"] == context.Owner.ToString()).ToList())
                            solution.Remove(project);
                        break;
                    }
                case "FEEDBACK":
                    {
                        BASMParams param = ParamsOf(context);
                        // The subject is percent-escaped so that spaces or an ampersand can't
                        // break the query, and Process.Start opens the mailto URI with the shell's
                        // mail handler.
                        Process.Start("mailto:" + param.feedbackemail.value + "?subject=" + Uri.EscapeDataString(param.feedbacksubject.value));
                        break;
                    }
                default:
                    // Every other command is handled by BlueprintsCoreExtension.
                    base.execute(command, context);
                    break;
            }
        }

        private static BASMParams ParamsOf(BPMContextBase context)
        {
            // The params file named in the context is resolved against the owner's content; a
            // missing file or malformed XML throws out of execute.
            return new BASMParamsLib(File.ReadAllText(BPMServices.ContentFilePathname(context.ParamFile, context.Owner))).BPParams;
        }
    }
}
