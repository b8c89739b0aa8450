/*
 * Build writes one RSS 2.0 document through the base writer's Write methods. It writes the
 * channel's title, home link, description and language from config, then one item per entry in
 * Entries, and finally closes both open elements and flushes.
 */
namespace Spaces.Syndication
{
    /// <summary>
    /// Writes Entries as an RSS 2.0 channel of the member's blog (the UserConfig of the request's
    /// BlogID).
    /// </summary>
    public abstract class BaseRssWriter : BaseSyndicationWriter
    {
        protected override void Build()
        {
            string site = Globals.FullyQualifiedUrl.TrimEnd('/');
            WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            WriteStartElement("rss");
            WriteAttributeString("version", "2.0");
            WriteStartElement("channel");
            WriteElementString("title", config.Title);
            WriteElementString("link", site + Globals.GetSiteUrls().BlogHome(config.Account));
            WriteElementString("description", config.Description);
            WriteElementString("language", config.Language);
            foreach (DayBook entry in Entries)
            {
                WriteStartElement("item");
                WriteElementString("title", entry.Title);
                WriteElementString("link", site + entry.Link);
                // The guid repeats the item's absolute link.
                WriteElementString("guid", site + entry.Link);
                WriteElementString("author", entry.Author);
                // The "r" format writes RFC 1123 form ending in GMT, but it does not convert the
                // time itself. The local time is therefore turned into universal time first, so
                // the written hour is really GMT.
                WriteElementString("pubDate", entry.DateAdded.ToUniversalTime().ToString("r"));
                foreach (string tag in entry.Tags)
                {
                    WriteElementString("category", tag);
                }
                WriteElementString("description", entry.Text);
                WriteEndElement();
            }
            WriteEndElement();
            WriteEndElement();
            Flush();
        }
    }
}
