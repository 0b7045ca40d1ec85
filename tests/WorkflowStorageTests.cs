/*
 * Checks that both workflow storage services save and load state by instance id, one file per id.
 * The current directory is switched only while the services are built and restored in finally, so
 * the test shows the folder is fixed at construction, not at each call.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.SoftwareFactories.Blueprints;
using Xunit;

namespace Blueprints.Tests
{
    // The workflow window's (WFControl) and the process workflow library's storage services: the
    // part of the workflow jobs that runs without WPF and WF3.
    public class WorkflowStorageTests
    {
        [Fact]
        public void StorageServicesSaveAndLoadStateByInstanceIdInTheStartFolder()
        {
            string oldDir = Environment.CurrentDirectory;
            string dir = MonoHost.TempDir();
            try
            {
                // Both keep <guid>.xomls in the folder that was current when they were made.
                Environment.CurrentDirectory = dir;
                IBlueprintProcessWorkflowStorageService[] services = { new MyStorageService(), new BlueprintProcessWorkflowStorageService() };
                Environment.CurrentDirectory = oldDir;
                foreach (IBlueprintProcessWorkflowStorageService service in services)
                {
                    Guid id = Guid.NewGuid(), other = Guid.NewGuid();
                    // A longer first state followed by a shorter one shows a save replaces the
                    // file; writing over it in place would leave trailing bytes.
                    service.SerializeProcessWorkflow(id, new MemoryStream(Encoding.UTF8.GetBytes("a longer first state")));
                    service.SerializeProcessWorkflow(id, new MemoryStream(Encoding.UTF8.GetBytes("state of " + id)));
                    service.SerializeProcessWorkflow(other, new MemoryStream(Encoding.UTF8.GetBytes("other")));

                    // The service's type name labels a failure, since both run the same asserts.
                    Assert.True(File.Exists(Path.Combine(dir, id + ".xomls")), service.GetType().Name);
                    Assert.Equal("state of " + id, Encoding.UTF8.GetString(service.UnserializeProcessWorkflow(id).ToArray()));
                    Assert.Equal("other", Encoding.UTF8.GetString(service.UnserializeProcessWorkflow(other).ToArray()));
                    // An id never saved gives null, not an empty stream.
                    Assert.Null(service.UnserializeProcessWorkflow(Guid.NewGuid()));
                }
            }
            finally
            {
                Environment.CurrentDirectory = oldDir;
            }
        }
    }
}
