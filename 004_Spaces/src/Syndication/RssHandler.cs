/*
 * Builds and caches the RSS feed for the blog and category in the current SelroRelContext.
 * BuildFeed fetches a page of blog posts, renders them through RssWriter and wraps the XML in a
 * CachedFeed stamped with a last-modified time. Cache stores that feed under a key that also holds
 * the site URL. A caller can use CachedFeed.IsCacheOK to compare a client's date or ETag with the
 * stored feed.
 */
using System;
using System.Web.Caching;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Spaces.Blog;

namespace Spaces.Syndication
{
    public class RssHandler : BaseSyndicationHandler
    {
        /// <summary>
        /// {0} takes Globals.FullyQualifiedUrl; CacheKey adds the blog and category, so each feed
        /// gets its own cache entry.
        /// </summary>
        private string key = "IndividualMainFeed:FQU{0}";

        public RssHandler()
            : base()
        {
        }

        protected override string CacheKey()
        {
            return string.Format(key, Globals.FullyQualifiedUrl) + "BlogID" + SelroRelContext.Current.BlogID + "CategoryID" + SelroRelContext.Current.CategoryID;
        }

        protected override CachedFeed BuildFeed()
        {

            CachedFeed feed = new CachedFeed();
            // The stamp is derived from the build time, not from the date of any post.
            feed.LastModified = ConvertLastUpdatedDate(DateTime.Now);

            int cat = SelroRelContext.Current.CategoryID;
            // The feed covers the current BlogID and CategoryID, taken from SelroRelContext.
            PagedPost p = new PagedPost(SelroRelContext.Current.BlogID,cat, 1, 10, PostType.BlogPost);
            int TotalRecords = 0;
            RssWriter rss = new RssWriter(Blogs.GetPagedPost(p, out TotalRecords));
            try
            {
                feed.Xml = rss.GetXml;
            }
            finally
            {
                // Close runs in the finally block, so the writer is released even when building
                // the XML throws.
                rss.Close();
            }
            return feed;
        }

        protected override void Cache(CachedFeed feed)
        {
            // The entry expires 12 seconds after insertion. TimeSpan.Zero is the same value as
            // Cache.NoSlidingExpiration, so reads do not extend it.
            Context.Cache.Insert(CacheKey(), feed, null, DateTime.Now.AddSeconds(12), TimeSpan.Zero);
        }
    }

    public class CachedFeed
    {
        public CachedFeed()
        {
        }

        private DateTime lastModified;

        public DateTime LastModified
        {
            get { return lastModified; }
            set
            {
                // Future times are clamped to now, so a feed never claims to be newer than the
                // server clock.
                if (value > DateTime.Now)
                    value = DateTime.Now;
                lastModified = value;
            }
        }

        private string etag;

        public string Etag
        {
            get
            {
                if (etag == null)
                {
                    // The ETag is computed on the first read and then kept, so later changes to
                    // LastModified do not change it.
                    etag = LastModified.ToString();
                }
                return etag;
            }
            set { etag = value; }
        }

        private string xml;

        public string Xml
        {
            get { return xml; }
            set { xml = value; }
        }

        /// <param name="CurrentEtag"></param>
        /// <param name="CurrentLastModifiedDate"></param>
        /// <returns></returns>
        public Boolean IsCacheOK(string CurrentEtag, string CurrentLastModifiedDate)
        {

            Boolean result = false;

            if (CurrentLastModifiedDate != null)
            {
                // The "r" format keeps whole seconds only, so times that differ just in
                // milliseconds still match. The ETag is checked only when the date is missing or
                // differs.
                string DateString = LastModified.ToString("r");
                result = (DateString == CurrentLastModifiedDate);
            }

            if ((!result) && (CurrentEtag != null))
            {
                result = (Etag == CurrentEtag);
            }
            return result;
        }
    }
}
