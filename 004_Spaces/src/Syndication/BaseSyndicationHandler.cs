using System;
using System.Web;

namespace Spaces.Syndication
{
    /// <summary>
    /// Serves a feed as XML: the cached one under CacheKey, else one built and cached. A
    /// conditional request that still matches (CachedFeed.IsCacheOK) gets 304 Not Modified.
    /// </summary>
    public abstract class BaseSyndicationHandler : IHttpHandler
    {
        private HttpContext context;

        protected HttpContext Context
        {
            get { return context; }
        }

        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            this.context = context;
            CachedFeed feed = context.Cache[CacheKey()] as CachedFeed;
            if (feed == null)
            {
                feed = BuildFeed();
                Cache(feed);
            }

            if (feed.IsCacheOK(context.Request.Headers["If-None-Match"], context.Request.Headers["If-Modified-Since"]))
            {
                context.Response.StatusCode = 304;
                context.Response.SuppressContent = true;
                return;
            }
            context.Response.ContentType = "text/xml";
            context.Response.ContentEncoding = System.Text.Encoding.UTF8;
            context.Response.AppendHeader("Last-Modified", feed.LastModified.ToString("r"));
            context.Response.AppendHeader("ETag", feed.Etag);
            context.Response.Write(feed.Xml);
        }

        /// <summary>
        /// An HTTP date has whole seconds, so the time is cut to them, in universal time.
        /// </summary>
        protected DateTime ConvertLastUpdatedDate(DateTime date)
        {
            DateTime utc = date.ToUniversalTime();
            return new DateTime(utc.Year, utc.Month, utc.Day, utc.Hour, utc.Minute, utc.Second);
        }

        protected abstract string CacheKey();

        protected abstract CachedFeed BuildFeed();

        protected abstract void Cache(CachedFeed feed);
    }
}
