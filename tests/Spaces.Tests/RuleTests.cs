/*
 * Unit tests that pin down the site's rules in-process: encrypted ids and directories, how
 * SelroRelContext reads the query string, URL rewriting, pager HTML, path and file-name checks,
 * directory copying, image shrinking, date differences, folder limits and HTML filtering. Each
 * test calls the static helpers on Utils, Formatter, ReWrittenUrl or PageParam directly and
 * asserts their output. The tests that read a request go through TestWeb.Request, which replaces
 * HttpContext.Current. Each later assertion therefore sees only the latest fake request.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using Spaces;
using Spaces.Blog;
using Xunit;

namespace Spaces.Tests
{
    public class RuleTests
    {
        // The site's configuration is put in place first, before any rule reads a setting.
        public RuleTests()
        {
            // xUnit builds a new instance for every test, so each test starts inside a fresh
            // default.aspx request with an empty query and a new SelroRelContext.
            TestWeb.Request("default.aspx", "");
        }

        [Fact]
        public void EncryptedIdsRoundTripAndStandInAnAddress()
        {
            string id = Utils.EncryptID(1234);
            Assert.Equal(1234, Utils.DecryptID(id));
            // Escaping leaves the id unchanged, so the encrypted text uses only characters that
            // can go in an address without encoding.
            Assert.Equal(id, Uri.EscapeDataString(id));
            Assert.NotEqual(id, Utils.EncryptID(1235));
            // Directory encryption and id encryption give different text even for the same digits.
            Assert.NotEqual(Utils.EncryptDir("1234"), id);
            Assert.Equal("/Music", Utils.DecryptDir(Utils.EncryptDir("/Music")));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("zz")]
        [InlineData("0123456789ABCDEF")]
        public void BadEncryptedIdReadsAsMinusOne(string text)
        {
            // Null, non-hex text, and hex text that EncryptID did not produce all read back as -1
            // rather than throwing.
            Assert.Equal(-1, Utils.DecryptID(text));
        }

        [Fact]
        public void RequestContextDecryptsIdsFromTheAddress()
        {
            TestWeb.Request("view.aspx", "Account=bob&FileID=" + Utils.EncryptID(7) + "&DirectoryID=bad&PostID=12%2310");
            SelroRelContext c = SelroRelContext.Current;
            Assert.Equal("bob", c.Account);
            Assert.Equal(7, c.FileID);
            // An unreadable DirectoryID falls back to 0, while an unreadable FileID gives -1, so
            // the two ids have different defaults.
            Assert.Equal(0, c.DirectoryID);
            // "12%2310" decodes to "12#10", and only the leading 12 is kept.
            Assert.Equal(12, c.PostID);
            // A CategoryID absent from the query reads as -1.
            Assert.Equal(-1, c.CategoryID);

            TestWeb.Request("view.aspx", "FileID=nothex");
            Assert.Equal(-1, SelroRelContext.Current.FileID);
            Assert.Equal(string.Empty, SelroRelContext.Current.Account);
            TestWeb.Request("view.aspx", "");
            // With an empty query, the page parameter becomes the whole query string, with its own
            // leading "?".
            Assert.Equal("?Page=2", PageParam.AddPageParams("Page", "2"));
        }

        [Fact]
        public void RewriteRuleMapsAddressAndKeepsQuery()
        {
            ReWrittenUrl rule = new ReWrittenUrl("Rss", @"^/(\w+)/rss/(\d+)\.aspx$", "/rss.aspx?Account=$1&CategoryID=$2");
            Assert.True(rule.IsMatch("/bob/rss/3.aspx"));
            // The match ignores case, so upper-case addresses are rewritten as well.
            Assert.True(rule.IsMatch("/BOB/RSS/3.ASPX"));
            Assert.False(rule.IsMatch("/bob/rss/x.aspx"));
            Assert.Equal("/rss.aspx?Account=bob&CategoryID=3", rule.Convert("/bob/rss/3.aspx", ""));
            // The target already holds a "?", so the incoming query is joined with "&" instead.
            Assert.Equal("/rss.aspx?Account=bob&CategoryID=3&Page=2", rule.Convert("/bob/rss/3.aspx", "?Page=2"));

            ReWrittenUrl plain = new ReWrittenUrl("Home", @"^/(\w+)/default\.aspx$", "/blog.aspx");
            // A target without a query takes the incoming query as it stands, "?" included.
            Assert.Equal("/blog.aspx?Account=x", plain.Convert("/bob/default.aspx", "?Account=x"));
        }

        [Fact]
        public void PagerLinksOnlyWherePagesExist()
        {
            // 30 records, current page 1 of 3, page size passed as the string "10".
            string first = Utils.GetPagerHTML(30, 1, 3, "Account=bob", "10");
            Assert.StartsWith("记录总数30&nbsp;每页10条&nbsp;共3页", first);
            // Page 1 gets no link titled as the first page, but it does link to page 2 and to page
            // 3 as the last page.
            Assert.DoesNotContain("title=\"第一页\"", first);
            Assert.Contains("href=\"?Account=bob&Page=2\"", first);
            Assert.Contains("href=\"?Account=bob&Page=3\" title=\"最后一页\"", first);

            string last = Utils.GetPagerHTML(30, 3, 3, "Account=bob", "10");
            Assert.Contains("href=\"?Account=bob&Page=1\" title=\"第一页\"", last);
            Assert.DoesNotContain("title=\"最后一页\"", last);
            // On the last page no link points past the page count.
            Assert.DoesNotContain("Page=4", last);
        }

        [Fact]
        public void PathRules()
        {
            Assert.Equal("/aa/bb/", Utils.DirUp("/aa/bb/cc"));
            // A missing leading slash, a doubled slash and a trailing slash are all normalised
            // before the last segment is dropped.
            Assert.Equal("/aa/bb/", Utils.DirUp("aa//bb/cc/"));
            // Backslashes count as separators and ".." removes the segment before it.
            Assert.Equal("/b/", Utils.GetAndNormailizePath(@"a\..\b"));
            // Climbing above the root stops at "/".
            Assert.Equal("/", Utils.GetAndNormailizePath("../.."));
            Assert.Equal("cc", Utils.GetDirName("/aa/cc"));
            Assert.Equal("/aa/", Utils.GetUpDir("/aa/bb"));
            Assert.Equal("/", Utils.GetUpDir("/aa"));
            Assert.True(Utils.CheckFileName("song.mp3"));
            // A second dot makes a file name invalid, as do backslashes and "..".
            Assert.False(Utils.CheckFileName("a.b.mp3"));
            Assert.False(Utils.CheckFileName(@"..\x"));
            // Non-ASCII folder names pass, but a dot in a folder name does not.
            Assert.True(Utils.CheckFolder("我的文档"));
            Assert.False(Utils.CheckFolder("a.b"));
            // "abcdefgh.x" is cut to its first five characters, then "..." and the extension "txt"
            // follow.
            Assert.Equal("abcde...txt", Utils.FormatFileName("abcdefgh.x.txt", 5));
            Assert.Equal("ab.txt", Utils.FormatFileName("ab.txt", 5));
            Assert.True(Regex.IsMatch("ab12", RegExp.IS_NUMBER_LETTER));
            Assert.False(Regex.IsMatch("ab-12", RegExp.IS_NUMBER_LETTER));
        }

        [Fact]
        public void CopyDirKeepsTheSource()
        {
            string from = Path.Combine(Path.GetTempPath(), "copydir" + Guid.NewGuid().ToString("N"));
            string to = from + "copy";
            Directory.CreateDirectory(Path.Combine(from, "sub"));
            File.WriteAllText(Path.Combine(from, "a.txt"), "a");
            File.WriteAllText(Path.Combine(from, "sub", "b.txt"), "b");
            // The copy is recursive: the file in "sub" arrives in the matching subfolder, and the
            // source is left in place.
            Utils.CopyDir(from, to);
            Assert.Equal("a", File.ReadAllText(Path.Combine(to, "a.txt")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(to, "sub", "b.txt")));
            Assert.True(File.Exists(Path.Combine(from, "sub", "b.txt")));
            // The test passes only if copying from a directory that does not exist throws nothing.
            Utils.CopyDir(from + "none", to);
            Directory.Delete(from, true);
            Directory.Delete(to, true);
        }

        [Fact]
        public void TallImageShrinksToFourHundredFiftyHigh()
        {
            string dir = Path.Combine(Path.GetTempPath(), "thumb" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string big = Path.Combine(dir, "tall.jpg");
            using (Bitmap b = new Bitmap(200, 900)) b.Save(big, System.Drawing.Imaging.ImageFormat.Jpeg);
            // The returned name is relative to the folder of the source image.
            string small = Utils.GetSmallImage(big);
            using (Image i = Image.FromFile(Path.Combine(dir, small)))
            {
                Assert.Equal(100, i.Width);
                // 900 high is brought down to 450, and the width keeps the 2:9 ratio: 200 × 450 /
                // 900 = 100.
                Assert.Equal(450, i.Height);
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void DateDiffUnits()
        {
            DateTime start = new DateTime(2020, 1, 1);
            // "q" counts quarters: one year gives 4.
            Assert.Equal(4, Utils.DateDiff("q", start, start.AddYears(1)));
            // "t" returns raw ticks: one hour gives TimeSpan.TicksPerHour, that is 36,000,000,000.
            Assert.Equal(TimeSpan.TicksPerHour, Utils.DateDiff("t", start, start.AddHours(1)));
        }

        [Fact]
        public void FolderLimitsAreTheCommonPart()
        {
            // The result keeps the letters of the first argument that also appear in the second;
            // no common letter gives "".
            Assert.Equal("LR", Utils.GetLimits("LR", "LCERWD"));
            Assert.Equal("", Utils.GetLimits("L", "RW"));
            Assert.True(Utils.VerifyLimit("LR", 'R'));
            Assert.False(Utils.VerifyLimit("LR", 'W'));
            Assert.DoesNotContain("[删除]", Utils.FormatLimitDesc("LR"));
            // The description ends with " [删除] " only when the limits include 'D'.
            Assert.EndsWith(" [删除] ", Utils.FormatLimitDesc("LD"));
        }

        [Fact]
        public void FormatterStripsScriptsAndLinksUrls()
        {
            // Script elements are removed together with their content, whatever the case of the
            // tag.
            Assert.Equal("ab", Formatter.FilterScript("a<SCRIPT src=x>alert(1)</script>b"));
            Assert.Equal("ab", Formatter.FilterScript("a<script src=x />b"));
            // Null passes through as null.
            Assert.Null(Formatter.FilterScript(null));
            Assert.Equal("see <a target=\"_new\" href=\"http://example.org/x\">http://example.org/x</a>",
                Formatter.EnableUrls("see http://example.org/x"));
            // Event-handler attributes such as onload are dropped, and the rest of the tag is
            // kept.
            Assert.Equal("<img src=\"a.png\">", Formatter.FilterScript("<img src=\"a.png\" onload=\"show()\">"));
            // Only the "javascript:" prefix is removed from the href.
            Assert.Equal("<a href=\"void(0)\">x</a>", Formatter.FilterScript("<a href=\"javascript:void(0)\">x</a>"));
            string link = "<a target=\"_new\" href=\"http://example.org/x\">http://example.org/x</a>";
            // Each occurrence of the same URL is linked once, with no nested anchors.
            Assert.Equal(link + " and " + link, Formatter.EnableUrls("http://example.org/x and http://example.org/x"));

            // SafeFormat HTML-encodes the text first and then turns the newline into <br>, so the
            // added tag is not encoded.
            Assert.Equal("&lt;b&gt;<br>x", Formatter.SafeFormat("<b>\nx"));
        }
    }
}
