namespace EVVADEX.config
{
  /// <summary>
  /// Class for defining feeds that are then picked up by the
  /// config windows in DSN.
  /// </summary>
  public class EVVADEXConfigFeed
  {
    /// <summary>
    /// Values are stored as given, with no checks, so a null argument makes the matching property
    /// return null rather than an empty string.
    /// </summary>
    string _page = string.Empty;
    string _url = string.Empty;
    string _interval = string.Empty;
    
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="page">Target custom config page in the DSN config</param>
    /// <param name="url">Associated URL to get info from (RSS)</param>
    /// <param name="interval">How frequently to check for updates</param>
    internal EVVADEXConfigFeed(string page,string url, string interval)
    {
      _page = page;
      _url = url;
      // The interval stays a string; nothing here parses it, so a non-numeric value goes through
      // unchanged.
      _interval = interval;
    }
    /// <summary>
    /// Target custom config page in the DSN config
    /// </summary>
    internal string Page { get {return _page;} }

    /// <summary>
    /// URL for the feed
    /// </summary>
    internal string Url { get {return _url;} }

    /// <summary>
    /// Interval (in mins) to check the feed for updates
    /// </summary>
    internal string Interval { get {return _interval;} }
  }
}
