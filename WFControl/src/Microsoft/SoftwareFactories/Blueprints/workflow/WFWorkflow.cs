/*
 * Hosts a blueprint workflow control inside a Windows Forms user control. The constructor builds
 * the hosted control. Initialize must then be called to hand it its services and load a workflow.
 */
using System;
using System.Windows.Forms;
using Microsoft.SoftwareFactories.Blueprints;
using System.IO;
using System.Xml;
using static Microsoft.SoftwareFactories.Blueprints.workflow._WFControl;

namespace Microsoft.SoftwareFactories.Blueprints.workflow
{
    public partial class WFWorkflow : UserControl
    {

        MyStorageService _DatabaseStorage = new MyStorageService();

        public BlueprintProcessWorkflowControl blueprintProcessWorkflowControl1;
        public WFWorkflow()
        {
            
            InitializeComponent();

            
        }


        public void Initialize(String wfFileName,
            String state, 
            IBlueprintProcessWorkflowStorageService storageService,
            BlueprintProcessWorkflowLinkHandler linkHandler,
            BlueprintCodeDependencyHandler codeHandler,
            I_WFUX_resolver resolver,BlueprintTreeItem activeBlueprints, BlueprintInstanceChangeHandler instanceChangeHandler )
        {
         
            // Only the folder of the resolved path is passed on. The XmlReader below still opens
            // wfFileName exactly as given.
            string directoryWF = Path.GetDirectoryName(resolver.ResolvePathname(wfFileName,SearchType.detail));

            blueprintProcessWorkflowControl1.Initialize(storageService, linkHandler, codeHandler,directoryWF,activeBlueprints, instanceChangeHandler);
            using (XmlReader reader = XmlReader.Create(wfFileName))
            {
                // A non-empty state loads a workflow under a freshly generated id instead of the
                // file's XML, yet the file is still opened first.
                if (!String.IsNullOrEmpty(state))
                    blueprintProcessWorkflowControl1.LoadProcessWorkflow(Guid.NewGuid());
                else
                    blueprintProcessWorkflowControl1.LoadProcessWorkflow(reader);
            }
            
            
        }
    }
}
