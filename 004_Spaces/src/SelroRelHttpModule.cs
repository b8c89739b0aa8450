/*
 * HTTP module that checks the path against the site's rewrite rules at the start of each request.
 * It rewrites the request to the first matching target, then stores a new SelroRelContext in the
 * request items under the key SelroRelContext.
 */
namespace Spaces
{
    using System;
    using System.Web;

    /// <summary>
    /// Rewrites friendly addresses at the start of each request and attaches a SelroRelContext.
    /// </summary>
    public class SelroRelHttpModule : IHttpModule
    {
        public void Dispose()
        {
        }

        public void Init(HttpApplication application)
        {
            application.BeginRequest += new EventHandler(this.application_BeginRequest);
        }

        private void application_BeginRequest(object sender, EventArgs e)
        {
            string newPath;
            HttpApplication application = (HttpApplication) sender;
            HttpContext context = application.Context;
            if ((application != null) && (context != null))
            {
                string path = context.Request.Path;
                string query = context.Request.Url.Query;
                // A rule can match yet return null from Convert, so the path is rewritten only
                // when both hold. The context item is added either way.
                if (RewriteUrl(path, query, out newPath) && (newPath != null))
                {
                    context.RewritePath(newPath);
                }
                context.Items.Add("SelroRelContext", new SelroRelContext());
            }
        }

        /// <summary>
        /// Rules are tried in list order, and the first whose IsMatch accepts the path wins.
        /// queryString is Uri.Query, so it begins with ? when present and is empty otherwise.
        /// </summary>
        public static bool RewriteUrl(string path, string queryString, out string newPath)
        {
            SiteUrls siteUrls = Globals.GetSiteUrls();
            System.Collections.ArrayList reWrittenUrls = siteUrls.ReWrittenUrls;
            if (reWrittenUrls.Count > 0)
            {
                foreach (ReWrittenUrl url in reWrittenUrls)
                {
                    if (url.IsMatch(path))
                    {
                        newPath = url.Convert(path, queryString);
                        return true;
                    }
                }
            }
            newPath = null;
            return false;
        }
    }
}
