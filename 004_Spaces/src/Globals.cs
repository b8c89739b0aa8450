/*
 * Static helpers for page rendering: loading skinned templates through the ASP.NET cache, cached
 * site lookups, application and skin paths, and HTML encoding. Most members read
 * HttpContext.Current or SelroRelContext.Current, so they need a live request. The cache holds
 * templates under keys that callers supply, and holds the SiteUrls, Modules and Themes objects
 * under fixed keys.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.Caching;
using System.Resources;
using System.Xml.Serialization;
using System.Xml.XPath;
using Spaces;
using Spaces.Blog;
using Spaces.BBS;

namespace Spaces
{
    public class Globals
    {
        public static ITemplate LoadSkinnedTemplate(string virtualPathToTemplate, string templateKey, Page page)
        {
            ITemplate template;
            CacheDependency cd;
            System.Web.Caching.Cache cache = HttpRuntime.Cache;
            // A missing entry means the template has not been tried yet. The file dependency set
            // below evicts a cached template when its file changes, so the next call loads it
            // again.
            if (cache[templateKey] == null)
            {
                try
                {
                    template = page.LoadTemplate(virtualPathToTemplate);
                    cd = new CacheDependency(page.Server.MapPath(virtualPathToTemplate));
                    cache.Insert(templateKey, template, cd);
                }
                catch (System.IO.FileNotFoundException fnfe)
                {
                    // The exception itself is cached as a marker, so later calls with this key
                    // return null through the branch below instead of retrying the load.
                    cache.Insert(templateKey, fnfe);
                    return null;
                }
                catch (HttpException he)
                {
                    // Only this one error code is turned into a cached FileNotFoundException
                    // marker; any other HttpException is rethrown and leaves no cache entry.
                    if (he.ErrorCode == -2147467259)
                    {
                        cache.Insert(templateKey, new FileNotFoundException("模板文件不存在！ "));
                    }
                    else
                    {
                        throw;
                    }
                    return null;
                }
            }
            else if (cache[templateKey] is FileNotFoundException)
            {
                return null;
            }

            return (ITemplate)cache[templateKey];
        }

        public static SiteUrls GetSiteUrls()
        {
            string key = "SiteUrls";
            if (HttpRuntime.Cache[key] == null)
            {
                // The constructed object is not stored here; the return reads the cache again, so
                // the result is whatever sits under SiteUrls afterwards.
                new SiteUrls();
            }
            return (SiteUrls)HttpRuntime.Cache[key];
        }

        public static Modules GetModules()
        {
            string key = "Modules";
            if (HttpRuntime.Cache[key] == null)
            {
                new Modules();
            }
            return (Modules)HttpRuntime.Cache[key];
        }

        public static Themes GetThemes()
        {
            string key = "Themes";
            if (HttpRuntime.Cache[key] == null)
            {
                Themes t = new Themes();
                // Unlike the two methods above, this one inserts the new Themes object into the
                // cache itself, with no dependency.
                HttpRuntime.Cache.Insert(key, t);
            }
            return (Themes)HttpRuntime.Cache[key];
        }
        /// <summary>
        /// 默认语言
        /// </summary>
        public static string Language
        {
            get { return Config.GetConfig().DefaultLanguage; }
        }
        /// <summary>
        /// 获取应用路径
        /// </summary>
        public static string ApplicationPath
        {
            get
            {
                string appPath = HttpContext.Current.Request.ApplicationPath;
                // The root application is reported as an empty string so callers can append paths
                // that start with /. For example, "/" gives "" + "/Themes/x" = "/Themes/x", while
                // "/app" gives "/app/Themes/x".
                if (appPath == "/")
                {
                    return string.Empty;
                }
                else
                {
                    return appPath;
                }
            }
        }

        public static string PlugsPath
        {
            get { return HttpContext.Current.Server.MapPath(string.Format("{0}/plugs", ApplicationPath)); }
        }

        #region 获取网站的绝对路径
        public static string FullyQualifiedUrl
        {
            get
            {
                string host = SelroRelContext.Current.Domain + "/" + ApplicationPath;
                return string.Format("http://{0}/", Utils.Replace(host, @"(/)+", "/"));
            }
        }

        public static string HtmlEncode(string text)
        {
            return HttpContext.Current.Server.HtmlEncode(text);
        }

        public static string HtmlDecode(string text)
        {
            return HttpContext.Current.Server.HtmlDecode(text);
        }
        #endregion

        #region Skin/Theme获取/设置等相关属性和方法
        public static string Skin
        {
            get { return "default"; }
        }

        public static string GetSkinPath()
        {
            try
            {
                // A SiteFilesPath of "/" uses the current user's chosen theme folder. Any other
                // value uses the fixed default theme under that path, and any exception yields an
                // empty string.
                if (Config.GetConfig().SiteFilesPath == "/")
                    return ApplicationPath + "/Themes/" + SelroRelContext.Current.UserConfig.Theme;
                else
                    return ApplicationPath + Config.GetConfig().SiteFilesPath + "/Themes/default";
            }
            catch
            {
                return "";
            }
        }
        #endregion
    }
}
