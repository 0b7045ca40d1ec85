/*
 * Saves workflow state as one file per instance id and reads it back. SerializeProcessWorkflow
 * writes a memory stream's bytes to disk, and UnserializeProcessWorkflow loads them into a new
 * memory stream. Both build the same path from the three fields below, so a saved id is found
 * again only while those fields are unchanged.
 */
using System;
using System.IO;
using Microsoft.SoftwareFactories.Blueprints;
using System.ComponentModel.Design;

namespace Microsoft.SoftwareFactories.Blueprints
{
    public class MyStorageService : IBlueprintProcessWorkflowStorageService
    {
        /// <summary>
        /// Read once when the instance is created, so later changes to the working directory do not
        /// move the files.
        /// </summary>
        private string _PersistencePath = Environment.CurrentDirectory;
        private string _PersistenceToken = "";
        private string _PersistenceExtension = "xomls";

        #region Constructors

        public MyStorageService()
        {
        }

        #endregion

        #region IBlueprintProcessWorkflowStorageService Implementation

        public void SerializeProcessWorkflow(Guid instanceId,
                                             MemoryStream source)
        {
            // With the empty token the name is just the id plus the extension: a Guid g becomes
            // g.xomls in the persistence folder.
            string fileName = Path.Combine(_PersistencePath,
                                           string.Format("{0}{1}.{2}",
                                                         _PersistenceToken,
                                                         instanceId,
                                                         _PersistenceExtension));

            byte[] blob = source.ToArray();
            source.Position = 0;
            string tempOut = Convert.ToBase64String(blob);
            blob = Convert.FromBase64CharArray(tempOut.ToCharArray(), 0, tempOut.Length);
            // FileMode.Create replaces any file already stored for this id.
            using (FileStream temp = new FileStream(fileName, FileMode.Create))
            {
                // WriteTo copies the whole contents of the memory stream, whatever its Position.
                source.WriteTo(temp);

            }

        }
        public MemoryStream UnserializeProcessWorkflow(Guid instanceId)
        {
            string fileName = Path.Combine(_PersistencePath,
                                         string.Format("{0}{1}.{2}",
                                                       _PersistenceToken,
                                                       instanceId,
                                                       _PersistenceExtension));

            try
            {
                using (FileStream temp = new FileStream(fileName, FileMode.Open))
                {

                    byte[] blob = new byte[temp.Length];
                    temp.Read(blob, 0, blob.Length);
                    MemoryStream result = new MemoryStream(blob);
                    return result;
                }
            }
            catch (FileNotFoundException)
            {
                // A missing file means nothing was saved for this id, so callers get null. Other
                // I/O errors still propagate.
                return null;
            }
        }

        #endregion
    }
}
