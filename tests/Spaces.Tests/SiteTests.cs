using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;
using System.Xml;
using LanguagePack;
using Spaces.Blog;
using Xunit;

namespace Spaces.Tests
{
    /// <summary>
    /// The site started by tests/run.sh (start.sh) over HTTP: the feed, the rewrite rules, the
    /// plug-in page; and the site's shipped files read in-process: language pack, themes, modules.
    /// </summary>
    [Collection("provider")]
    public class SiteTests
    {
        /// <summary>
        /// Must match the port the external start script binds.
        /// </summary>
        const string Site = "http://127.0.0.1:18090";

        public SiteTests()
        {
            TestWeb.Request("default.aspx", "");
            JobTests.UseProvider("MySqlDataProvider");
        }

        static HttpWebResponse Get(string path, string etag)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Site + path);
            // Without a proxy, the request goes straight to the loopback address.
            request.Proxy = null;
            // When an ETag is given, the request becomes a conditional GET that the site may
            // answer with 304.
            if (etag != null) request.Headers["If-None-Match"] = etag;
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                return (HttpWebResponse)e.Response;
            }
        }

        static string Text(HttpWebResponse response)
        {
            // Disposing the reader also closes the response stream.
            using (StreamReader r = new StreamReader(response.GetResponseStream())) return r.ReadToEnd();
        }

        /// <summary>
        /// Returns the RSS item titles in document order and hands back the parsed document through
        /// the out parameter, for further checks.
        /// </summary>
        static List<string> ItemTitles(string xml, out XmlDocument doc)
        {
            doc = new XmlDocument();
            doc.LoadXml(xml);
            List<string> titles = new List<string>();
            foreach (XmlNode n in doc.SelectNodes("/rss/channel/item/title")) titles.Add(n.InnerText);
            return titles;
        }

        [Fact]
        public void AMembersFeedAndTheirCategorysFeedAtTheirAddresses()
        {
            string account = JobTests.NewAccount("rss");
            UserConfig uc = JobTests.Register(account);
            BlogCategory bc = new BlogCategory();
            bc.BlogID = uc.BlogID;
            bc.Title = "Travel";
            bc.CategoryID = SpacesDataProvider.Instance().CreateBlogCategory(bc);
            DayBook travel = JobTests.Post(uc, "travel post");
            JobTests.Post(uc, "newest post");
            Link l = new Link();
            l.BlogID = uc.BlogID;
            l.CategoryID = bc.CategoryID;
            l.PostID = travel.ID;
            // Only the travel post is linked to the category, which is what separates the category
            // feed from the member feed.
            Links.CreateLink(l);

            HttpWebResponse feed = Get("/" + account + "/rss.aspx", null);
            Assert.Equal(HttpStatusCode.OK, feed.StatusCode);
            XmlDocument doc;
            // The member feed lists posts newest first.
            Assert.Equal(new[] { "newest post", "travel post" }, ItemTitles(Text(feed), out doc));
            Assert.Equal("2.0", doc.DocumentElement.GetAttribute("version"));
            // A second on, a feed built anew would have another ETag: the cached one must answer.
            System.Threading.Thread.Sleep(1100);
            Assert.Equal(HttpStatusCode.NotModified, Get("/" + account + "/rss.aspx", feed.Headers["ETag"]).StatusCode);

            // This address is served through a rewrite rule that takes the category id from the
            // path.
            string category = Text(Get("/" + account + "/rss/" + bc.CategoryID + ".aspx", null));
            Assert.Equal(new[] { "travel post" }, ItemTitles(category, out doc));
        }

        [Fact]
        public void PluginPageShowsBothPluginsAndUnmatchedAddressesAreLeftAlone()
        {
            string html = Text(Get("/plugins.aspx", null));
            Assert.Contains("这是belralor的插件例子", html);
            // The time plug-in prints the current time as yyyy-MM-dd HH:mm, so only the shape is
            // checked.
            Assert.Matches("<div class=\"testTime\">现在时间:\\d{4}-\\d\\d-\\d\\d \\d\\d:\\d\\d</div>", html);
            // An address matched by no rewrite rule is passed on unchanged and ends in 404.
            Assert.Equal(HttpStatusCode.NotFound, Get("/someone/nothing.aspx", null).StatusCode);
        }

        [Fact]
        public void LanguagePackReadsTheShippedFiles()
        {
            string root = Path.Combine(TestWeb.SiteDir, "Languages");
            Text text = Resources.GetText("zh-CN", root);
            Assert.Equal("首页", text["Home"]);
            // A key that is not in the pack throws instead of returning null or empty.
            Assert.Throws<ApplicationException>(() => text["NoSuchText"]);
            Assert.Equal("简体中文", Resources.SupportLanguages["zh-CN"]);
            Assert.Equal("zh-CN", ResourceManager.GetSupportedLanguages(root)["简体中文"]);
            Assert.Equal("保存", ResourceManager.GetString(root, "zh-CN")["Save"]);
            // The message list is indexed by message id, and its items must be cast to Message.
            Assert.Equal("出错了", ((Message)ResourceManager.GetMessage(root, "zh-CN")[2]).Title);
            Assert.Equal("您的操作已完成。", new Messages("zh-CN", Path.Combine(root, "zh-CN", "Messages.xml"))[1].Body);

            string commented = Path.GetTempFileName();
            // A comment node among the messages must be skipped while the messages are read.
            File.WriteAllText(commented, "<root><!-- done --><message id=\"1\"><title>t</title><body>b</body></message></root>");
            Assert.Equal("b", new Messages("zh-CN", commented)[1].Body);
            File.Delete(commented);

            // Requests that miss the cache together each rebuild the language list.
            System.Threading.Tasks.Parallel.For(0, 200, i =>
            {
                HttpRuntime.Cache.Remove("spaces_System_lanauagezh-CN");
                Assert.Equal("首页", Resources.GetText("zh-CN", root)["Home"]);
            });
            Assert.Equal("简体中文", Resources.SupportLanguages["zh-CN"]);
        }

        [Fact]
        public void ThemesAndModulesLoadAndModulesConfigFollowsChanges()
        {
            Themes themes = Globals.GetThemes();
            Assert.Equal("msn", themes.GetDefaultTheme().Name);
            Assert.Equal("SymmetricTwoCol", themes.FindTheme("DEFAULT").Layout);

            string file = Path.Combine(TestWeb.SiteDir, "modules.config");
            string shipped = File.ReadAllText(file);
            try
            {
                Modules modules = Globals.GetModules();
                // Modules are listed in the order of the shipped config file.
                Assert.Equal(new[] { "TestPlug", "TestTime" }, modules.ModuleList.ConvertAll(m => m.Name));
                Module extra = new Module();
                extra.Name = "Extra";
                extra.Title = "title";
                extra.Description = "description";
                modules.AddModule(extra);
                // Each change is written to modules.config at once, so the file shows it straight
                // away.
                Assert.Contains("<Name>Extra</Name>", File.ReadAllText(file));
                extra.Title = "renamed";
                modules.UpdateModule(extra);
                Assert.Contains("<Title>renamed</Title>", File.ReadAllText(file));
                // A bare Module with only a Name is enough to remove an entry.
                modules.RemoveModule(new Module { Name = "Extra" });
                Assert.DoesNotContain("Extra", File.ReadAllText(file));
                Assert.Null(modules.GetModule("Extra"));
            }
            finally
            {
                File.WriteAllText(file, shipped);
                // The cached Modules object still holds the edited list, so it is evicted and the
                // next read loads the restored file.
                HttpRuntime.Cache.Remove("Modules");
            }
        }
    }
}
