/*
 * Turns a page URL, RSS URL and refresh interval into one feed element and hands it to the base
 * builder, skipping any feed that lacks a URL.
 */
namespace EVVADEX.builders
{
    using System;
    using System.Text;

    /// <summary>
    /// This hierarchically densifys the feed of package 
    /// contents to contain an containmentype tags
    /// </summary>   
    internal class FeedsBuilder : EVVADEXBuilder
    {
        private static string template = "<feed pageURL=\"$$PAGE$$\" rssURL=\"$$RSS$$\" interval=\"$$INTERVAL$$\" />";
        private static string token_default = "<!-- $$FEEDS -->";

        internal FeedsBuilder()
            : base(token_default)
        {
        }

        internal void AddFeed(string page, string url, string interval)
        {
            StringBuilder newFeed = new StringBuilder(template);

            if (page == null || page.Length == 0)
                page = string.Empty;

            if (url == null || url.Length == 0)
                url = string.Empty;

            // An empty interval becomes "240"; any given value is inserted as is, without a
            // numeric check or escaping.
            if (interval == null || interval.Length == 0)
                interval = "240";

            // A feed is added only when both page and url are non-empty. For example, AddFeed("x",
            // "", "60") adds nothing and reports nothing.
            if ((page != string.Empty) && (url != string.Empty) && (interval != null) && (interval != string.Empty))
            {
                newFeed.Replace("$$PAGE$$", System.Security.SecurityElement.Escape(page));
                newFeed.Replace("$$RSS$$", System.Security.SecurityElement.Escape(url));
                newFeed.Replace("$$INTERVAL$$", interval);

                addString(newFeed.ToString());
            }
        }
    }
}
