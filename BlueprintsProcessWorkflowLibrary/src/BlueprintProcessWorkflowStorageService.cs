/*
 * Saves and loads a workflow instance's serialized bytes as a file whose name is built from the
 * token field, the instance Guid and the extension xomls. The file lives in the current directory
 * as read when the service object is created.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.SoftwareFactories.Blueprints
{
    class BlueprintProcessWorkflowStorageService : IBlueprintProcessWorkflowStorageService
    {
        private string _PersistencePath = System.Environment.CurrentDirectory;
        private string _PersistenceToken = "";
        private string _PersistenceExtension = "xomls";

        public BlueprintProcessWorkflowStorageService()
        { 
        }

        public void SerializeProcessWorkflow(Guid instanceId, MemoryStream source)
        {
            string filePath = Path.Combine(_PersistencePath, string.Format("{0}{1}.{2}", _PersistenceToken, instanceId, _PersistenceExtension));
            // FileMode.Create overwrites any existing file for the same instance.
            using (FileStream destination = new FileStream(filePath, FileMode.Create))
            {
                source.WriteTo(destination);
            }
        }

        /// <summary>
        /// Reads the file into a new MemoryStream positioned at its start. A missing file returns
        /// null instead of throwing, while other I/O errors still propagate.
        /// </summary>
        public MemoryStream UnserializeProcessWorkflow(Guid instanceId)
        {
            string filePath = Path.Combine(_PersistencePath, string.Format("{0}{1}.{2}", _PersistenceToken, instanceId, _PersistenceExtension));
            try
            {
                using (FileStream source = new FileStream(filePath, FileMode.Open))
                {
                    byte[] buffer = new Byte[source.Length];
                    source.Read(buffer, 0, buffer.Length);
                    MemoryStream destination = new MemoryStream(buffer);
                    return destination;
                }
            }
            catch (FileNotFoundException)
            {
                return null;
            }
        }       
    }
}
