/*
 * Plugs into the workflow runtime's persistence hooks by turning activities into the runtime's
 * default serialized bytes and handing them to the storage service under a Guid. A whole instance
 * is keyed by its instance id, and a completed context activity is keyed by its context Guid. Both
 * load paths go through Restore. No lock is kept: unlocking does nothing and an instance unloads
 * each time it idles.
 */
using System;
using System.IO;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;
using System.Workflow.Runtime.Hosting;

namespace Microsoft.SoftwareFactories.Blueprints
{
    /// <summary>
    /// Hands the runtime's persistence to an IBlueprintProcessWorkflowStorageService: an instance
    /// is saved each time it idles (it then unloads) and loaded back by its id.
    /// </summary>
    class BlueprintProcessWorkflowPersistenceService : WorkflowPersistenceService
    {
        /// <summary>
        /// The host supplies this store, and every save and load goes through it.
        /// </summary>
        private IBlueprintProcessWorkflowStorageService _Storage;

        public BlueprintProcessWorkflowPersistenceService(IBlueprintProcessWorkflowStorageService storage)
        {
            _Storage = storage;
        }

        protected override void SaveWorkflowInstanceState(Activity rootActivity, bool unlock)
        {
            // The unlock flag is ignored because this service keeps no locks; the bytes are
            // wrapped in a new MemoryStream for the store.
            _Storage.SerializeProcessWorkflow(WorkflowEnvironment.WorkflowInstanceId, new MemoryStream(GetDefaultSerializedForm(rootActivity)));
        }

        protected override Activity LoadWorkflowInstanceState(Guid instanceId)
        {
            return Restore(instanceId, null);
        }

        protected override void SaveCompletedContextActivity(Activity activity)
        {
            // The context Guid stored on the activity is the key that LoadCompletedContextActivity
            // later receives as scopeId.
            _Storage.SerializeProcessWorkflow((Guid)activity.GetValue(Activity.ActivityContextGuidProperty), new MemoryStream(GetDefaultSerializedForm(activity)));
        }

        protected override Activity LoadCompletedContextActivity(Guid scopeId, Activity outerActivity)
        {
            return Restore(scopeId, outerActivity);
        }

        protected override void UnlockWorkflowInstanceState(Activity rootActivity)
        {
        }

        protected override bool UnloadOnIdle(Activity activity)
        {
            // Returning true makes the runtime save and unload the instance whenever it idles, so
            // the store holds the state from the latest idle.
            return true;
        }

        private Activity Restore(Guid id, Activity outerActivity)
        {
            MemoryStream state = _Storage.UnserializeProcessWorkflow(id);
            // An id with nothing saved throws instead of handing the runtime a null activity.
            if (state == null)
                throw new PersistenceException("No saved state for workflow instance " + id);
            // outerActivity is null when a whole instance is restored and is the enclosing
            // activity when a completed context is restored.
            return RestoreFromDefaultSerializedForm(state.ToArray(), outerActivity);
        }
    }
}
