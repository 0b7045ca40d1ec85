namespace BlueprintsPlugin.SendCEPDataService
{
    /// <summary>What the generated SendCEPDataCompletedEventHandler hands on; nothing reads it.</summary>
    public class SendCEPDataCompletedEventArgs : System.EventArgs
    {
    }
}
