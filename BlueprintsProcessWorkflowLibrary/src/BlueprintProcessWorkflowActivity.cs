/*
 * Runs a process as a composite workflow activity whose children describe its steps in order, with
 * sequence and parallel containers forming branches. On Execute it builds a
 * BlueprintProcessActivityNode graph from those children, keeps each step node in a dictionary by
 * name, and hands a copy of the graph to the presentation service. It then stays executing and
 * handles requests from a named workflow queue: marking a step complete, asking for a fresh
 * enumeration, or clearing all completion. Initialize creates the queue and listens to it;
 * Uninitialize removes it.
 */
using System;
using System.Collections.Generic;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;
using System.Workflow.Runtime.Tracking;
using System.Workflow.Activities;

namespace Microsoft.SoftwareFactories.Blueprints
{
    class BlueprintProcessWorkflowActivity : CompositeActivity, IActivityEventListener<QueueEventArgs>
    {
        /// <summary>
        /// OnEvent reads items from the queue with this name and casts each one to
        /// BlueprintProcessWorkflowMethodRequest.
        /// </summary>
        public static string QueueName = "BlueprintProcessWorkflowQueue";

        private BlueprintProcessActivityNode _RootNode = null;
        /// <summary>
        /// Maps each step activity's Name to its live node. AssembleNode_Activity fills it, and
        /// completion and reset read it. Adding a duplicate name throws ArgumentException.
        /// </summary>
        private Dictionary<string, BlueprintProcessActivityNode> _Nodes = new Dictionary<string, BlueprintProcessActivityNode>();

        public BlueprintProcessWorkflowActivity()
        {
            InitializeComponent();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.Name = "BlueprintTaskListActivity";
        }

        protected override void Initialize(IServiceProvider provider)
        {
            base.Initialize(provider);

            WorkflowQueuingService qs = provider.GetService(typeof(WorkflowQueuingService)) as WorkflowQueuingService;
            // Creates the queue only when it does not exist yet, then registers this activity so
            // OnEvent runs when items arrive.
            if (!qs.Exists(QueueName))
                qs.CreateWorkflowQueue(QueueName, true);
            WorkflowQueue q = qs.GetWorkflowQueue(QueueName);
            q.RegisterForQueueItemAvailable(this);
        }

        protected override void Uninitialize(IServiceProvider provider)
        {
            WorkflowQueuingService qs = provider.GetService(typeof(WorkflowQueuingService)) as WorkflowQueuingService;
            if (qs.Exists(QueueName))
            {
                WorkflowQueue q = qs.GetWorkflowQueue(QueueName);
                q.UnregisterForQueueItemAvailable(this);
                qs.DeleteWorkflowQueue(QueueName);
            }
            base.Uninitialize(provider);
        }

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            AssembleNodeHierarchy(executionContext.Activity as BlueprintProcessWorkflowActivity);
            OnProcessWorkflowEnumeration(executionContext);
            // Returning Executing rather than Closed keeps the activity running, so queued
            // requests keep reaching OnEvent.
            return ActivityExecutionStatus.Executing;
        }

        public void OnEvent(object sender, QueueEventArgs e)
        {
            ActivityExecutionContext context = sender as ActivityExecutionContext;
            WorkflowQueuingService qs = context.GetService<WorkflowQueuingService>();
            WorkflowQueue q = qs.GetWorkflowQueue(QueueName);
            while (q.Count > 0)
            {
                BlueprintProcessWorkflowMethodRequest methodRequest = q.Dequeue() as BlueprintProcessWorkflowMethodRequest;
                switch (methodRequest.RequestType)
                {
                    case BlueprintProcessWorkflowMethodRequest.REQUEST_TYPE.ActivityCompleted:
                        BlueprintProcessWorkflowMethodRequest_ActivityCompleted methodRequest_ActivityCompleted = methodRequest as BlueprintProcessWorkflowMethodRequest_ActivityCompleted;
                        // A completion that OnActivityCompleted rejects, because the node is
                        // already complete or still blocked, triggers a fresh enumeration. An
                        // accepted completion triggers none in this method.
                        if (!OnActivityCompleted(methodRequest_ActivityCompleted.ActivityName))
                        {
                            OnProcessWorkflowEnumeration(context);
                        }
                        break;
                    case BlueprintProcessWorkflowMethodRequest.REQUEST_TYPE.ActivityEnumeration:
                        OnProcessWorkflowEnumeration(context);
                        break;
                    case BlueprintProcessWorkflowMethodRequest.REQUEST_TYPE.ActivityReset:
                        // Completion is cleared first, so the enumeration that follows shows every
                        // step as incomplete.
                        OnActivityReset();
                        OnProcessWorkflowEnumeration(context);
                        break;
                }
            }
        }

        private void AssembleNodeHierarchy(BlueprintProcessWorkflowActivity rootActivity)
        {
            // The root is a nameless placeholder marked complete, so it never blocks the
            // first-level steps below it.
            _RootNode = new BlueprintProcessActivityNode(null, true);
            List<BlueprintProcessActivityNode> parentNodes = new List<BlueprintProcessActivityNode>();
            List<BlueprintProcessActivityNode> leafNodes = new List<BlueprintProcessActivityNode>();
            
            // Each top-level child takes as parents the leaf nodes of the previous child, and the
            // first child takes the root. For [A, Parallel{Seq[B,C], Seq[D]}, E]: A sits under the
            // root, B and D under A, C under B, and E gets the parents C and D.
            for (int i = 0; i < rootActivity.Activities.Count; i++)
            {
                Activity activity = rootActivity.Activities[i];
                if (i == 0)
                {
                    parentNodes.Add(_RootNode);
                }
                else
                {
                    parentNodes.Clear();
                    parentNodes.AddRange(leafNodes);
                    leafNodes.Clear();
                }

                if (activity is SequenceActivity)
                {
                    AssembleNode_Sequence(parentNodes, activity as SequenceActivity, leafNodes);
                }
                else if (activity is ParallelActivity)
                {
                    AssembleNode_Parallel(parentNodes, activity as ParallelActivity, leafNodes);
                }
                else if (activity is BlueprintProcessActivity)
                {
                    leafNodes.Add(AssembleNode_Activity(parentNodes, activity as BlueprintProcessActivity));
                }
            }
        }

        private BlueprintProcessActivityNode AssembleNode_Activity(List<BlueprintProcessActivityNode> parentNodes, BlueprintProcessActivity activity)
        {
            // New step nodes start incomplete and are linked both ways to every node in
            // parentNodes. A step that follows a parallel block therefore waits for all of that
            // block's branch leaves.
            BlueprintProcessActivityNode node = new BlueprintProcessActivityNode(activity, false);
            foreach (BlueprintProcessActivityNode parentNode in parentNodes)
            {
                parentNode.Children.Add(node);
                node.Parents.Add(parentNode);
            }
            _Nodes.Add(activity.Name, node);
            return node;
        }

        /// <summary>
        /// Reads at most three children: the first as a BlueprintProcessActivity, the second as a
        /// parallel block or a step, and the third as a step or a nested sequence. The nodes that
        /// end the sequence are appended to leafNodes. For Seq[A, Parallel{Seq[B], Seq[C]}, D], B
        /// and C get the parent A, D gets the parents B and C, and D is the leaf.
        /// </summary>
        private void AssembleNode_Sequence(List<BlueprintProcessActivityNode> parentNodes, SequenceActivity sequenceActivity, List<BlueprintProcessActivityNode> leafNodes)
        {
            if (sequenceActivity.Activities.Count > 0)
            {
                BlueprintProcessActivity firstActivity = sequenceActivity.Activities[0] as BlueprintProcessActivity;
                BlueprintProcessActivityNode firstNode = AssembleNode_Activity(parentNodes, firstActivity);

                List<BlueprintProcessActivityNode> firstNodeList = new List<BlueprintProcessActivityNode>();
                firstNodeList.Add(firstNode);

                if (sequenceActivity.Activities.Count > 1)
                {
                    Activity secondActivity = sequenceActivity.Activities[1];

                    BlueprintProcessActivityNode secondNode = null;
                    List<BlueprintProcessActivityNode> secondNodeList = new List<BlueprintProcessActivityNode>();

                    if (secondActivity is ParallelActivity)
                    {
                        AssembleNode_Parallel(firstNodeList, secondActivity as ParallelActivity, secondNodeList);
                    }
                    else if (secondActivity is BlueprintProcessActivity)
                    {
                        secondNode = AssembleNode_Activity(firstNodeList, secondActivity as BlueprintProcessActivity);
                        secondNodeList.Add(secondNode);
                    }

                    if (sequenceActivity.Activities.Count > 2)
                    {
                        Activity thirdActivity = sequenceActivity.Activities[2];
                        if (thirdActivity is BlueprintProcessActivity)
                        {
                            BlueprintProcessActivityNode thirdNode = AssembleNode_Activity(secondNodeList, thirdActivity as BlueprintProcessActivity);
                            leafNodes.Add(thirdNode);
                        }
                        else if (thirdActivity is SequenceActivity)
                        {
                            AssembleNode_Sequence(secondNodeList, thirdActivity as SequenceActivity, leafNodes);
                        }
                    }
                    else
                    {
                        // Here the sequence has exactly two children. A single second step becomes
                        // the leaf, while a parallel second child contributes all of its branch
                        // leaves.
                        if ((sequenceActivity.Activities.Count < 3) && (secondNode != null))
                        {
                            leafNodes.Add(secondNode);
                        }
                        else
                        {
                            leafNodes.AddRange(secondNodeList);
                        }
                    }
                }
                else
                {
                    leafNodes.Add(firstNode);
                }
            }
        }

        private void AssembleNode_Parallel(List<BlueprintProcessActivityNode> parentNodes, ParallelActivity parallelActivity, List<BlueprintProcessActivityNode> leafNodes)
        {
            // Every branch is assembled against the same parents and appends its end nodes to the
            // shared leafNodes. The foreach casts each branch to SequenceActivity, so any other
            // branch type throws InvalidCastException.
            foreach (SequenceActivity subsequence in parallelActivity.Activities)
            {                
                AssembleNode_Sequence(parentNodes, subsequence, leafNodes);
            }
        }

        private bool OnActivityCompleted(string activityName)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown name. Completion
            // is refused, returning false, when the node is already complete or is blocked.
            BlueprintProcessActivityNode node = _Nodes[activityName];
            if ((node == null) || (node.IsComplete) || (node.IsBlocked()))
            {
                //this activity is blocked by some other activities, cannot be declared as completed
                return false;
            }           
            else
            {             
                node.IsComplete = true;
                return true;
            }
        }

        private void OnProcessWorkflowEnumeration(ActivityExecutionContext executionContext)
        {
            // Publishes a deep copy, so setting IsComplete on the copy leaves the live nodes
            // unchanged, although the dependency lists are shared with them.
            BlueprintProcessActivityNode rootNodeCopy = _RootNode.CopyGraph();
            IBlueprintProcessWorkflowPresentationService presentationService = executionContext.GetService<IBlueprintProcessWorkflowPresentationService>();
            presentationService.OnProcessWorkflowEnumeration(rootNodeCopy);            
        }

        private void OnActivityReset()
        {
            // Only the nodes in _Nodes are reset; the root stays complete.
            foreach(BlueprintProcessActivityNode node in _Nodes.Values)
            {
                node.IsComplete = false;
            }
        }
    }
}
