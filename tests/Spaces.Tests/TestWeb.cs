using System;
using System.Collections.Generic;
using System.Configuration;
using System.Configuration.Internal;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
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

        /// <summary>
        /// Mono's System.Web swaps in its web configuration system when HttpRuntime starts; outside
        /// a hosted application that finds no sections, so the test's own config system is put back,
        /// keeping each section as .NET does (Mono builds a new one on every read).
        /// </summary>
        static TestWeb()
        {
            FieldInfo field = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object client = field.GetValue(null);
            RuntimeHelpers.RunClassConstructor(typeof(HttpRuntime).TypeHandle);
            new HttpContext(new SiteRequest("default.aspx", ""));
            field.SetValue(null, new SectionCache((IInternalConfigSystem)client));
        }

        class SectionCache : IInternalConfigSystem
        {
            readonly IInternalConfigSystem inner;
            readonly Dictionary<string, object> sections = new Dictionary<string, object>();

            public SectionCache(IInternalConfigSystem inner) { this.inner = inner; }

            public object GetSection(string configKey)
            {
                object section;
                if (!sections.TryGetValue(configKey, out section))
                    sections[configKey] = section = inner.GetSection(configKey);
                return section;
            }

            public void RefreshConfig(string sectionName) { sections.Remove(sectionName); inner.RefreshConfig(sectionName); }

            public bool SupportsUserConfig { get { return inner.SupportsUserConfig; } }
        }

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
