using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.SoftwareFactories.Blueprints
{
    /// <summary>
    /// Keeps a workflow instance's saved state by instance id; UnserializeProcessWorkflow gives
    /// null when nothing was saved for the id.
    /// </summary>
    public interface IBlueprintProcessWorkflowStorageService
    {
        void SerializeProcessWorkflow(Guid instanceId, MemoryStream source);
        MemoryStream UnserializeProcessWorkflow(Guid instanceId);
    }

    /// <summary>
    /// The host's view of the workflow: BlueprintProcessWorkflowActivity hands it a copy of the
    /// task graph, from its root node, each time the graph is enumerated.
    /// </summary>
    public interface IBlueprintProcessWorkflowPresentationService
    {
        void OnProcessWorkflowEnumeration(BlueprintProcessActivityNode rootNode);
    }

    /// <summary>
    /// An item for BlueprintProcessWorkflowActivity's queue.
    /// </summary>
    [Serializable]
    public class BlueprintProcessWorkflowMethodRequest
    {
        public enum REQUEST_TYPE { ActivityCompleted, ActivityEnumeration, ActivityReset }

        public REQUEST_TYPE RequestType { get; private set; }

        public BlueprintProcessWorkflowMethodRequest(REQUEST_TYPE requestType)
        {
            RequestType = requestType;
        }
    }

    [Serializable]
    public class BlueprintProcessWorkflowMethodRequest_ActivityCompleted : BlueprintProcessWorkflowMethodRequest
    {
        public string ActivityName { get; private set; }

        public BlueprintProcessWorkflowMethodRequest_ActivityCompleted(string activityName)
            : base(REQUEST_TYPE.ActivityCompleted)
        {
            ActivityName = activityName;
        }
    }

    /// <summary>
    /// A blueprint instance the workflow view offers to switch to, with the instances below it.
    /// </summary>
    public class BlueprintTreeItem
    {
        public string Name { get; set; }
        public object Tag { get; set; }
        public List<BlueprintTreeItem> Children = new List<BlueprintTreeItem>();

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>Follows a task's details link; true when the link was handled.</summary>
    public delegate bool BlueprintProcessWorkflowLinkHandler(Uri target, bool activityIsBlocked);

    /// <summary>Checks a task's external dependencies; false, with the details, when one is not met.</summary>
    public delegate bool BlueprintCodeDependencyHandler(List<string> dependencies, out string dependencyDetails);

    public delegate void BlueprintInstanceChangeHandler(BlueprintTreeItem item);
}
