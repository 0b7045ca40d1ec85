/*
 * Code-behind for a dialog that lists what a selected process node depends on. When the dialog
 * loads, it titles itself with the node's short description and adds one list item for each
 * incomplete ancestor that GetBlockingNodes returns.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Microsoft.SoftwareFactories.Blueprints
{
    public partial class BlueprintProcessWorkflowDetailsDialog
    {
        private BlueprintProcessActivityNode _SelectedNode;

        internal BlueprintProcessWorkflowDetailsDialog(BlueprintProcessActivityNode selectedNode)
        {
            this._SelectedNode = selectedNode;
            this.InitializeComponent();
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            titleText.Text = this._SelectedNode.ShortDescription + " depends on:";

            List<BlueprintProcessActivityNode> blockingNodes = new List<BlueprintProcessActivityNode>();
            // Cross-dependencies are not in this list, and ancestors appear farthest first.
            this._SelectedNode.GetBlockingNodes(blockingNodes);

            foreach (BlueprintProcessActivityNode blockingNode in blockingNodes)
            {
                ListBoxItem item = new ListBoxItem();
                item.Content = blockingNode.ShortDescription;
                this.dependencyList.Items.Add(item);
            }
        }
    }
}
