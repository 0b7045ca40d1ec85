/*
 * Puts the renamed workflow overview file name in place of the template name
 * "project.workflow.mht", which the constructor passes to the base builder as its token.
 */
namespace EVVADEX.builders
{
    internal class WorkflowBuilder : EVVADEXBuilder
    {
        private static string token_default = EVVADEXDefaults.WorkflowOverviewFileName;
        private string newName = string.Empty;

        internal WorkflowBuilder()
            : base(token_default)
        {
        }

        /// <summary>
        /// Keeps only the file name, e.g. "C:\out\Sales.workflow.mht" gives "Sales.workflow.mht".
        /// Call this once, because replacementString uses only the first name.
        /// </summary>
        internal void SetWorkflowOverviewName(string name)
        {
            string workflowOverviewName = System.IO.Path.GetFileName(name);
            addString(workflowOverviewName);
        }

        protected override string replacementString()
        {
            //-- we only expect one string to update the project files overview reference
            System.Diagnostics.Debug.Assert(xmlStrs.Count == 1);
            return xmlStrs[0];
        }
    }
}
