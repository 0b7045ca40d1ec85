namespace Microsoft.SoftwareFactories.Blueprints
{
    /// <summary>The type of BPEditUX2's metadata field; the dialog uses none of its members.</summary>
    public class BPMetadata
    {
    }
}
