using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using Spaces;

namespace Spaces.Tests
{
    /// <summary>
    /// Puts the test thread inside a request of the site in ../../site, as the host would: the
    /// request's HttpContext with the SelroRelContext that SelroRelHttpModule attaches.
    /// </summary>
    public static class TestWeb
    {
        public static readonly string SiteDir = FindSite();

        static string FindSite()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "site")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return Path.Combine(dir, "site");
        }

        public static HttpContext Request(string page, string query)
        {
            AppDomain.CurrentDomain.SetData(".appPath", SiteDir + "/");
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            HttpContext.Current = new HttpContext(new SiteRequest(page, query));
            HttpContext.Current.Items["SelroRelContext"] = new SelroRelContext();
            return HttpContext.Current;
        }

        class SiteRequest : SimpleWorkerRequest
        {
            public SiteRequest(string page, string query) : base("/", SiteDir + "/", page, query, new StringWriter())
            {
            }

            public override string MapPath(string virtualPath)
            {
                return SiteDir + virtualPath;
            }
        }
    }
}
