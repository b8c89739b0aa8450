/*
 * Hands a list of DayBook entries to BaseRssWriter with UseAggBugs switched on.
 */
namespace  Spaces.Syndication
{
    using System.Collections.Generic;

    using Spaces;

    public class RssWriter : BaseRssWriter
    {
        public RssWriter(List<DayBook> entries)
        {
            Entries = entries;
            UseAggBugs = true;
        }
    }
}
