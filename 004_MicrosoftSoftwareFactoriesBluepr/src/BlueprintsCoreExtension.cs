using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SoftwareFactories.Blueprints
{
    /// <summary>The core's own commands, which core plug-ins such as BlueprintsMultiConfig hand on.</summary>
    public class BlueprintsCoreExtension : BPMExtensionBase
    {
        public override void execute(string command, BPMContextBase context)
        {
            switch (command)
            {
                case "UPDATE":
                    // Each installed package's feeds name where its updates are published.
                    foreach (string feeds in Directory.GetDirectories(BPMServices.DBDir).Select(d => Path.Combine(d, "Feeds.xml")).Where(File.Exists).ToList())
                        foreach (XElement feed in XDocument.Load(feeds).Descendants("feed"))
                            BPMTestStub.testBPMRSSUpdate((string)feed.Attribute("rssURL"));
                    break;
                default:
                    context.UI.ShowMessage("Unknown command in BlueprintsCoreExtension: " + command);
                    break;
            }
        }
    }
}
