namespace Microsoft.SoftwareFactories.Blueprints
{
    /// <summary>Only its ListItem is used: a factory configuration to run.</summary>
    public class FactorySelectUX
    {
        public class ListItem
        {
            public string description;
            public string GUID;
            public string UndoGuid;
            public string overviewFile;
            public bool isConfigured;
        }
    }
}
