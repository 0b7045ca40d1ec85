using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Workflow.Runtime;
using System.Xml;

namespace Microsoft.SoftwareFactories.Blueprints
{
    /// <summary>
    /// The WPF view of a process workflow. It runs the workflow (root BlueprintProcessWorkflowActivity)
    /// in its own WorkflowRuntime, as the presentation service the activity asks for, and shows the
    /// task graph it is given: one row per distance from the root, each task a button, green when
    /// complete, yellow when ready, grey when blocked. The active blueprints are a tree beside it.
    /// </summary>
    public class BlueprintProcessWorkflowControl : UserControl, IBlueprintProcessWorkflowPresentationService
    {
        private BlueprintProcessWorkflowLinkHandler _LinkHandler;
        private BlueprintCodeDependencyHandler _CodeHandler;
        private BlueprintInstanceChangeHandler _InstanceChangeHandler;
        private string _Directory;
        private WorkflowRuntime _Runtime;
        private WorkflowInstance _Instance;
        private BlueprintProcessActivityNode _RootNode;
        private TreeView _Blueprints = new TreeView();
        private StackPanel _Rows = new StackPanel();

        public BlueprintProcessWorkflowControl()
        {
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(_Blueprints, Dock.Left);
            panel.Children.Add(_Blueprints);
            panel.Children.Add(new ScrollViewer { Content = _Rows });
            Content = panel;
            _Blueprints.SelectedItemChanged += delegate(object sender, RoutedPropertyChangedEventArgs<object> e)
            {
                TreeViewItem item = e.NewValue as TreeViewItem;
                if (item != null && _InstanceChangeHandler != null)
                    _InstanceChangeHandler((BlueprintTreeItem)item.Tag);
            };
        }

        /// <summary>
        /// directory is where relative details links are found; instance state goes through
        /// storageService each time the workflow idles.
        /// </summary>
        public void Initialize(IBlueprintProcessWorkflowStorageService storageService,
                               BlueprintProcessWorkflowLinkHandler linkHandler,
                               BlueprintCodeDependencyHandler codeHandler,
                               string directory,
                               BlueprintTreeItem activeBlueprints,
                               BlueprintInstanceChangeHandler instanceChangeHandler)
        {
            _LinkHandler = linkHandler;
            _CodeHandler = codeHandler;
            _Directory = directory;
            _InstanceChangeHandler = null;
            _Blueprints.Items.Clear();
            if (activeBlueprints != null)
                _Blueprints.Items.Add(TreeItem(activeBlueprints));
            _InstanceChangeHandler = instanceChangeHandler;

            if (_Runtime != null)
                _Runtime.Dispose();
            _Runtime = new WorkflowRuntime();
            _Runtime.AddService(this);
            _Runtime.AddService(new BlueprintProcessWorkflowPersistenceService(storageService));
            // Markup names BlueprintProcessWorkflowActivity and the task activities from this assembly.
            System.Workflow.ComponentModel.Compiler.TypeProvider types = new System.Workflow.ComponentModel.Compiler.TypeProvider(null);
            types.AddAssembly(typeof(BlueprintProcessWorkflowControl).Assembly);
            _Runtime.AddService(types);
            _Runtime.StartRuntime();
        }

        /// <summary>Creates and starts a new instance of the workflow the markup defines.</summary>
        public void LoadProcessWorkflow(XmlReader xoml)
        {
            _Instance = _Runtime.CreateWorkflow(xoml);
            _Instance.Start();
        }

        /// <summary>Loads a saved instance through the storage service and asks it for its graph.</summary>
        public void LoadProcessWorkflow(Guid instanceId)
        {
            _Instance = _Runtime.GetWorkflow(instanceId);
            Enqueue(new BlueprintProcessWorkflowMethodRequest(BlueprintProcessWorkflowMethodRequest.REQUEST_TYPE.ActivityEnumeration));
        }

        /// <summary>Called on the workflow's thread; the graph is shown on the control's.</summary>
        public void OnProcessWorkflowEnumeration(BlueprintProcessActivityNode rootNode)
        {
            Dispatcher.BeginInvoke(new Action<BlueprintProcessActivityNode>(ShowGraph), rootNode);
        }

        private void Enqueue(BlueprintProcessWorkflowMethodRequest request)
        {
            _Instance.EnqueueItem(BlueprintProcessWorkflowActivity.QueueName, request, null, null);
        }

        private static TreeViewItem TreeItem(BlueprintTreeItem blueprint)
        {
            TreeViewItem item = new TreeViewItem { Header = blueprint.Name, Tag = blueprint, IsExpanded = true };
            foreach (BlueprintTreeItem child in blueprint.Children)
                item.Items.Add(TreeItem(child));
            return item;
        }

        private void ShowGraph(BlueprintProcessActivityNode rootNode)
        {
            _RootNode = rootNode;
            Dictionary<BlueprintProcessActivityNode, int> rows = new Dictionary<BlueprintProcessActivityNode, int>();
            SetRow(rootNode, 0, rows);
            _Rows.Children.Clear();
            foreach (KeyValuePair<BlueprintProcessActivityNode, int> pair in rows)
            {
                if (pair.Value == 0)
                    continue;
                while (_Rows.Children.Count < pair.Value)
                    _Rows.Children.Add(new WrapPanel());
                BlueprintProcessActivityNode node = pair.Key;
                Button button = new Button { Content = node.ShortDescription, ToolTip = node.Tooltip, Tag = node, Margin = new Thickness(4) };
                button.Background = node.IsComplete ? Brushes.LightGreen : (node.IsBlocked() ? Brushes.LightGray : Brushes.Yellow);
                button.Click += OnNodeClick;
                ((WrapPanel)_Rows.Children[pair.Value - 1]).Children.Add(button);
            }
        }

        /// <summary>A task's row is its longest distance from the root, so it sits below every task it follows.</summary>
        private static void SetRow(BlueprintProcessActivityNode node, int row, Dictionary<BlueprintProcessActivityNode, int> rows)
        {
            int known;
            if (rows.TryGetValue(node, out known) && known >= row)
                return;
            rows[node] = row;
            foreach (BlueprintProcessActivityNode child in node.Children)
                SetRow(child, row + 1, rows);
        }

        /// <summary>
        /// A blocked task shows what it waits for; a ready one, once its code dependencies are met,
        /// follows its details link and is reported completed.
        /// </summary>
        private void OnNodeClick(object sender, RoutedEventArgs e)
        {
            BlueprintProcessActivityNode node = (BlueprintProcessActivityNode)((Button)sender).Tag;
            if (node.IsComplete)
                return;
            if (node.IsBlocked())
            {
                new BlueprintProcessWorkflowDetailsDialog(node).ShowDialog();
                return;
            }
            string dependencyDetails;
            if (!_CodeHandler(node.ExternalDependencyIds, out dependencyDetails))
            {
                MessageBox.Show(dependencyDetails);
                return;
            }
            if (!string.IsNullOrEmpty(node.Details))
            {
                Uri target;
                if (!Uri.TryCreate(node.Details, UriKind.Absolute, out target))
                    target = new Uri(Path.GetFullPath(Path.Combine(_Directory ?? "", node.Details)));
                _LinkHandler(target, false);
            }
            Enqueue(new BlueprintProcessWorkflowMethodRequest_ActivityCompleted(node.Name));
            // Shown complete at once: the activity sends the graph again only when it refuses.
            node.IsComplete = true;
            ShowGraph(_RootNode);
        }
    }
}
