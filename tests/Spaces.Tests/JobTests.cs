/*
 * These tests run each database job through the static facades, the way a page calls them, against
 * whichever provider a subclass names. xUnit builds a new instance for every test. So the
 * constructor runs before each one: it makes a request for default.aspx, then swaps the chosen
 * provider into the config's default slot and empties the HttpRuntime cache. The helpers register
 * members, write posts and comments, and add files. They draw names and timestamps from one shared
 * counter, so accounts differ across the run and later calls get later dates. Both subclasses sit
 * in one xUnit collection, so their tests never run at the same time while the static config and
 * cache are being rewritten.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Spaces;
using Spaces.BBS;
using Spaces.Blog;
using Xunit;

namespace Spaces.Tests
{
    /// <summary>
    /// One test a job of shared/JOBS.md that reaches the database, through the facades as a page
    /// calls them; each subclass runs them on one provider.
    /// </summary>
    public abstract class JobTests
    {
        /// <summary>
        /// NewAccount and Later both advance this counter with Interlocked. Each call to either one
        /// moves it on for every instance and both subclasses.
        /// </summary>
        static int next;
        /// <summary>
        /// Copied once, when the type is first used and before any swap. Looking a provider up by
        /// name here still gives the original entry after UseProvider has overwritten the default
        /// key in the live config.
        /// </summary>
        static readonly Dictionary<string, Provider> providers = new Dictionary<string, Provider>(Config.GetConfig().Providers);

        /// <summary>
        /// The page request is made first, and the provider is chosen after it.
        /// </summary>
        protected JobTests(string provider)
        {
            TestWeb.Request("default.aspx", "");
            UseProvider(provider);
        }

        /// <summary>Makes the named provider the default, as naming it in web.config would.</summary>
        internal static void UseProvider(string provider)
        {
            // The swap replaces the value stored under the DefaultProvider key and leaves the key
            // itself alone. Code that resolves the default provider by that name then gets the
            // chosen one.
            Config.GetConfig().Providers[Config.GetConfig().DefaultProvider] = providers[provider];
            // Every cached entry is dropped, so Cacher and the facades reread through the new
            // provider instead of serving rows loaded through the previous one.
            foreach (System.Collections.DictionaryEntry e in System.Web.HttpRuntime.Cache)
                System.Web.HttpRuntime.Cache.Remove((string)e.Key);
        }

        /// <summary>A new account, unique in the run, starting with the given letter.</summary>
        internal static string NewAccount(string initial)
        {
            // For example, NewAccount("r") at 14:03:09, with the counter reaching 7, gives
            // "r1403097". The clock part repeats on other days; the counter keeps names distinct
            // within the run.
            return initial + DateTime.Now.ToString("HHmmss") + System.Threading.Interlocked.Increment(ref next);
        }

        /// <summary>A time a second after the last one given, so that posts sort in the order made.</summary>
        internal static DateTime Later()
        {
            // This is today at 01:00 plus one second per counter step, so a counter of 7 gives
            // 01:00:07 today. Interleaved NewAccount calls leave gaps but never reverse the order.
            // Every post is therefore dated today, which the month query in ListABlogsPosts
            // depends on.
            return DateTime.Now.Date.AddHours(1).AddSeconds(System.Threading.Interlocked.Increment(ref next));
        }

        /// <summary>
        /// The User row is created first, then its UserConfig, then the folders. The config is read
        /// back only after InitUserDirectorys, so values the store fills in are present on the
        /// returned object: BlogID, GroupName and RootDirID, which RegisterAMember checks against
        /// the root folder.
        /// </summary>
        internal static UserConfig Register(string account)
        {
            User u = new User();
            u.Account = account;
            u.Email = account + "@example.org";
            u.Password = "secret";
            u.NickName = "Nick " + account;
            u.Gender = Gender.Female;
            u.RegIP = "127.0.0.1";
            u.Answer = "a";
            u.Question = u.Address = u.IdNumber = string.Empty;
            u.Birthday = new DateTime(1990, 5, 6);
            Users.CreateUser(u);
            UserConfig uc = new UserConfig();
            uc.Account = account;
            uc.Title = "Space of " + account;
            uc.Created = DateTime.Now;
            Users.CerateUserConfig(uc);
            Directorys.InitUserDirectorys(account);
            return Users.GetUserConfig(account);
        }

        /// <summary>
        /// The post's ID is only known from the CreatePost return value, and it is set on the
        /// object so callers can read, comment on or link the post.
        /// </summary>
        internal static DayBook Post(UserConfig uc, string title, params string[] tags)
        {
            DayBook post = new DayBook(PostType.BlogPost);
            post.BlogID = uc.BlogID;
            post.Author = uc.Account;
            post.Title = title;
            post.Text = "text of " + title;
            post.DateAdded = Later();
            post.Tags.AddRange(tags);
            post.ID = Blogs.CreatePost(post);
            return post;
        }

        /// <summary>
        /// The comment is tied to its post through ParentID and carries the post's BlogID. Its
        /// author is "guest", not a registered account.
        /// </summary>
        protected static DayBook Comment(DayBook post, string text)
        {
            DayBook c = new DayBook(PostType.Comment);
            c.BlogID = post.BlogID;
            c.ParentID = post.ID;
            c.Author = "guest";
            c.Title = "re: " + post.Title;
            c.Text = text;
            c.DateAdded = Later();
            c.ID = Blogs.CreatePost(c);
            return c;
        }

        [Fact]
        public void RegisterAMember()
        {
            string account = NewAccount("r");
            UserConfig uc = Register(account);
            User u = Users.GetUser(account);
            Assert.Equal("Nick " + account, u.NickName);
            Assert.Equal(Gender.Female, u.Gender);
            Assert.Equal(new DateTime(1990, 5, 6), u.Birthday);
            Assert.Equal("Space of " + account, uc.Title);
            Assert.True(uc.BlogID > 0);
            Assert.NotEqual("", uc.GroupName);
            UserDirectory root = Directorys.GetUserRootDirectory(account);
            Assert.Equal(root.DirectoryID, uc.RootDirID);
            // The tests expect registration to create three folders under the root. SiteTotals
            // counts these same three plus the root as four directories.
            Assert.Equal(3, Directorys.GetDirectorys(account, root.DirectoryID).Count);
            // The disk folder is checked relative to the working directory, under
            // upload/<account>.
            Assert.True(Directory.Exists(Path.Combine("upload", account, "Music")));
            Assert.False(Users.GetUserConfig(account).Account == null);
        }

        [Fact]
        public void ReadAMemberByAccountAndBlogId()
        {
            string account = NewAccount("b");
            UserConfig uc = Register(account);
            Assert.Equal(account, Users.GetUserConfigByBlogID(uc.BlogID).Account);
            Assert.Equal(account, Cacher.GetUserByBlogID(uc.BlogID).Account);
            Assert.Equal(uc.BlogID, Cacher.GetUserConfig(account).BlogID);
            Assert.Equal(uc.BlogID, Cacher.GetUser(account).Config.BlogID);
            // These lookups miss with null rather than throwing. -5 stands for a blog ID that is
            // never issued.
            Assert.Null(Users.GetUser("nobody-" + account));
            Assert.Null(Users.GetUserConfigByBlogID(-5));
            Assert.Null(Cacher.GetUserByBlogID(-5));
            Assert.Null(Cacher.GetUserConfig("nobody-" + account));
        }

        [Fact]
        public void UpdateProfileAndSpaceSettings()
        {
            string account = NewAccount("u");
            UserConfig uc = Register(account);
            User u = Users.GetUser(account);
            u.NickName = "Renamed";
            u.City = "Hangzhou";
            Users.UpdateUser(u);
            uc.Title = "New title";
            uc.Theme = "msn";
            uc.EnableDisk = false;
            // SetMsnTheme runs before UpdateUserConfig, so the layout it sets on the config is
            // what gets stored. The assertions below expect a three-row ClassicThreeCol layout
            // whose third row starts with TestPlug.
            MsnHelp.SetMsnTheme(uc);
            Users.UpdateUserConfig(uc);

            Assert.Equal("Renamed", Users.GetUser(account).NickName);
            Assert.Equal("Hangzhou", Users.GetUser(account).City);
            UserConfig read = Users.GetUserConfig(account);
            Assert.Equal("New title", read.Title);
            Assert.Equal("msn", read.Theme);
            Assert.False(read.EnableDisk);
            Assert.Equal("ClassicThreeCol", read.Layout.Layout);
            Assert.Equal(3, read.Layout.Rows.Count);
            Assert.Equal("TestPlug", read.Layout.Rows[2].Cells[0].ModuleName);
        }

        [Fact]
        public void DeleteAMemberWithTheirFolder()
        {
            string account = NewAccount("d");
            Register(account);
            Assert.True(Directory.Exists(Path.Combine("upload", account)));
            // Deleting a member is expected to remove the upload folder as well as the user,
            // config and root folder rows.
            Users.DelUser(account);
            Assert.False(Directory.Exists(Path.Combine("upload", account)));
            Assert.Null(Users.GetUser(account));
            Assert.Null(Users.GetUserConfig(account));
            Assert.Null(Directorys.GetUserRootDirectory(account));
        }

        [Fact]
        public void ListMembersAPageAtATime()
        {
            // This gives a prefix such as "z1403098", and the loop makes "z1403098x0" to
            // "z1403098x2". Members from other tests share the store, so totals are checked as at
            // least 3 where not compared exactly.
            string letter = "z" + NewAccount("");
            for (int i = 0; i < 3; i++) Register(letter + "x" + i);
            PagedUser p = new PagedUser();
            p.PageSize = 2;
            int total;
            List<User> page1 = SiteTools.GetUserPaged(p, out total);
            Assert.Equal(2, page1.Count);
            Assert.True(total >= 3);
            List<UserConfig> configs = SiteTools.GetUserConfigPaged(p, out total);
            Assert.Equal(2, configs.Count);
            // The group of the first listed member is used. Its count must equal the unfiltered
            // total, so the test expects every member to land in the same group.
            p.GroupID = configs[0].GroupID;
            SiteTools.GetUserConfigPaged(p, out int inGroup);
            Assert.Equal(total, inGroup);
            // Group 9999 is taken to be one no member has; it must give an empty page and a total
            // of 0.
            p.GroupID = 9999;
            Assert.Empty(SiteTools.GetUserPaged(p, out total));
            Assert.Equal(0, total);

            p.GroupID = 0;
            p.Letter = "z";
            p.PageSize = 100;
            // With a page size of 100, the test expects every member starting with z to fit on one
            // page, so the count equals the total.
            List<User> z = SiteTools.GetUserInAlphabetical(p, out total);
            Assert.Equal(total, z.Count);
            Assert.Contains(z, x => x.Account == letter + "x2");
            Assert.All(z, x => Assert.StartsWith("z", x.Account));
            p.PageSize = 1;
            // With one row per page, page 2 holds exactly one config as long as two z members
            // exist; this test made three. The config query's total must match the user query's.
            p.PageIndex = 2;
            Assert.Single(SiteTools.GetUserConfigInAlphabetical(p, out int zc));
            Assert.Equal(total, zc);
        }

        [Fact]
        public void SiteTotals()
        {
            SiteStatus before = SiteTools.GetSiteStatus();
            UserConfig uc = Register(NewAccount("s"));
            Post(uc, "counted", "t1");
            SiteStatus after = SiteTools.GetSiteStatus();
            Assert.Equal(before.UserCount + 1, after.UserCount);
            Assert.Equal(before.PostCount + 1, after.PostCount);
            // Four directories are added: the root plus the three folders Register creates. Tests
            // in one class and collection run one at a time, so nothing else writes between the
            // two reads.
            Assert.Equal(before.DirectoryCount + 4, after.DirectoryCount);
        }

        [Fact]
        public void WriteEditReadAndDeleteAPostWithTags()
        {
            UserConfig uc = Register(NewAccount("p"));
            DayBook post = Post(uc, "first", "red", "blue");
            Assert.True(post.ID > 0);
            DayBook read = Blogs.GetPost(post.ID);
            Assert.Equal("first", read.Title);
            Assert.Equal(uc.Account, read.Account);
            // Tags come back in the order given, and the link takes the form
            // /<account>/view/<id>.aspx.
            Assert.Equal(new[] { "red", "blue" }, read.Tags);
            Assert.Equal("/" + uc.Account + "/view/" + post.ID + ".aspx", read.Link);

            read.Title = "edited";
            // Assigning a new list replaces the tags, so after the update only "green" remains.
            read.Tags = new List<string> { "green" };
            Blogs.UpdatePost(read);
            read = Blogs.GetPost(post.ID);
            Assert.Equal("edited", read.Title);
            Assert.Equal(new[] { "green" }, read.Tags);

            Blogs.DelPost(post.ID);
            Assert.Null(Blogs.GetPost(post.ID));
        }

        [Fact]
        public void ListABlogsPosts()
        {
            UserConfig uc = Register(NewAccount("l"));
            // Using a unique tag name means the tag count below is exactly this test's three
            // posts, site-wide.
            string tag = NewAccount("tag");
            for (int i = 0; i < 3; i++) Post(uc, "post " + i, tag);
            int total;
            // Read here as page 1 of size 2, newest first. Later() stamps the posts in order, so
            // the page is "post 2" then "post 1", and page 2 holds only "post 0".
            List<DayBook> page = Blogs.GetPagedPost(new PagedPost(uc.BlogID, 0, 1, 2, PostType.BlogPost), out total);
            Assert.Equal(3, total);
            Assert.Equal(new[] { "post 2", "post 1" }, page.ConvertAll(d => d.Title));
            page = Blogs.GetPagedPost(new PagedPost(uc.BlogID, 0, 2, 2, PostType.BlogPost), out total);
            Assert.Equal("post 0", Assert.Single(page).Title);

            PagedTag pt = new PagedTag();
            pt.TagName = tag;
            pt.PageSize = 2;
            Assert.Equal(2, Blogs.GetPagedPostsByTag(pt, out total).Count);
            Assert.Equal(3, total);

            Assert.Equal(3, Blogs.Blog_GetAllPostsByMonth(uc.BlogID, DateTime.Now.Year, DateTime.Now.Month).Count);
            Assert.Empty(Blogs.Blog_GetAllPostsByMonth(uc.BlogID, DateTime.Now.Year - 1, DateTime.Now.Month));
            // The newest post on the whole site is the last one made in the run, because Later()
            // stamps increase across every test.
            Assert.Equal("post 2", Blogs.GetNewPosts(1)[0].Title);
        }

        [Fact]
        public void CommentsOfAPostAndOfABlog()
        {
            UserConfig uc = Register(NewAccount("c"));
            DayBook post = Post(uc, "commented");
            DayBook c1 = Comment(post, "one");
            Comment(post, "two");
            Assert.Equal(2, Blogs.GetPost(post.ID).FeedBackCount);
            // GetFeedBack lists the comments oldest first.
            Assert.Equal(new[] { "one", "two" }, Blogs.GetFeedBack(post.ID).ConvertAll(d => d.Text));
            int total;
            // Page 2 of size 1 holds "one" only if paged feedback comes newest first, which the
            // blog-wide call below also expects.
            List<DayBook> page = Blogs.GetPagedFeedBack(new PagedFeedBack(post.ID, 2, 1), out total);
            Assert.Equal(2, total);
            Assert.Equal("one", Assert.Single(page).Text);

            List<DayBook> latest = Blogs.GetAllPagedFeedBack(new PagedFeedBack(0, 1, 10) { BlogID = uc.BlogID }, out total);
            Assert.Equal(2, total);
            Assert.Equal("two", latest[0].Text);
            Assert.Equal(PostType.Comment, latest[0].PostType);
            Assert.Equal(2, Users.GetUserConfig(uc.Account).NewComments.Count);

            // Saving a post without changes must keep FeedBackCount at 2; the update must not
            // reset the comment count.
            Blogs.UpdatePost(Blogs.GetPost(post.ID));
            Assert.Equal(2, Blogs.GetPost(post.ID).FeedBackCount);

            // Deleting a comment must both drop it from the list and lower the post's count from 2
            // to 1.
            Blogs.DelPost(c1.ID);
            Assert.Equal(new[] { "two" }, Blogs.GetFeedBack(post.ID).ConvertAll(d => d.Text));
            Assert.Equal(1, Blogs.GetPost(post.ID).FeedBackCount);
        }

        [Fact]
        public void PutAPostInACategory()
        {
            UserConfig uc = Register(NewAccount("k"));
            BlogCategory bc = new BlogCategory();
            bc.BlogID = uc.BlogID;
            bc.Title = "Travel";
            // The category is created through the data provider directly; the link row below is
            // what places a post in it.
            bc.CategoryID = SpacesDataProvider.Instance().CreateBlogCategory(bc);
            DayBook inCat = Post(uc, "in");
            Post(uc, "out");
            Link l = new Link();
            l.BlogID = uc.BlogID;
            l.CategoryID = bc.CategoryID;
            l.PostID = inCat.ID;
            Links.CreateLink(l);

            BlogCategory read = Assert.Single(Users.GetUserConfig(uc.Account).BlogCategories);
            Assert.Equal("Travel", read.Title);
            Assert.Equal(BlogCategoryType.PostCollection, read.CategoryType);
            int total;
            // Passing the category ID filters the listing to linked posts, so only "in" appears
            // and "out" is left out.
            List<DayBook> posts = Blogs.GetPagedPost(new PagedPost(uc.BlogID, bc.CategoryID, 1, 10, PostType.BlogPost), out total);
            Assert.Equal("in", Assert.Single(posts).Title);
            Assert.Equal(1, total);
        }

        [Fact]
        public void TopTagsOfABlogAndOfTheSite()
        {
            UserConfig uc = Register(NewAccount("t"));
            // Unique tag names keep other tests' tags out of these counts.
            string often = NewAccount("often"), once = NewAccount("once");
            Post(uc, "a", often, once);
            Post(uc, "b", often);
            List<TagItem> top = Blogs.GetTagTop(uc.BlogID, 10);
            // The blog's tags are expected most-used first, so "often", with 2 uses, leads.
            Assert.Equal(often, top[0].TagName);
            Assert.Equal(2, top[0].RefCount);
            Assert.Contains(top, t => t.TagName == once && t.RefCount == 1);
            // The second argument caps the count, so a limit of 1 returns a single tag.
            Assert.Single(Blogs.GetTagTop(uc.BlogID, 1));
            Assert.Contains(Blogs.GetSiteTagTop(1000), t => t.TagName == often && t.RefCount == 2);
        }

        [Fact]
        public void FoldersOfTheWebDisk()
        {
            string account = NewAccount("f");
            UserConfig uc = Register(account);
            UserDirectory d = new UserDirectory();
            d.Account = account;
            d.Directory = "/Photos";
            d.ParentID = uc.RootDirID;
            d.Attribute = Spaces.Attribute.Picture;
            d.Description = "holiday";
            d.Limits = "LR";
            d.Password = "";
            // With true, the folder is expected on disk as well as in the table.
            Directorys.CreateDirectory(d, true);
            Assert.True(Directory.Exists(Path.Combine("upload", account, "Photos")));
            UserDirectory made = Directorys.GetDirectorys(account, uc.RootDirID).Find(x => x.Directory == "/Photos");
            Assert.Equal(Spaces.Attribute.Picture, made.Attribute);

            made.Description = "renamed";
            Directorys.UpdateDirectory(made);
            Assert.Equal("renamed", Directorys.GetDirectory(made.DirectoryID).Description);
            Assert.Equal(uc.RootDirID, Directorys.GetUserRootDirectory(account).DirectoryID);

            Directorys.DelFolder(made.DirectoryID);
            Assert.Null(Directorys.GetDirectory(made.DirectoryID));
            // After the delete, the root is back to the three folders Register made.
            Assert.Equal(3, Directorys.GetDirectorys(account, uc.RootDirID).Count);
            // A path climbing out with ".." must be refused with an ArgumentException.
            d.Directory = "/../escape";
            Assert.Throws<ArgumentException>(() => Directorys.CreateDirectory(d, true));
        }

        /// <summary>Renaming a folder renames the folders under it, and no sibling that starts with its name.</summary>
        [Fact]
        public void RenamingAFolderRenamesItsSubfolders()
        {
            string account = NewAccount("v");
            UserConfig uc = Register(account);
            UserDirectory music = Directorys.GetDirectorys(account, uc.RootDirID).Find(x => x.Directory == "/Music");
            UserDirectory live = new UserDirectory();
            live.Account = account;
            live.Directory = "/Music/Live";
            live.ParentID = music.DirectoryID;
            live.Limits = "LR";
            live.Password = live.Description = "";
            Directorys.CreateDirectory(live, false);
            // The same object is reused to add a sibling, "/Musical", whose name starts with
            // "/Music". Renaming "/Music" must change "/Music/Live" to "/Songs/Live" but leave
            // "/Musical" as it is.
            live.Directory = "/Musical";
            live.ParentID = uc.RootDirID;
            Directorys.CreateDirectory(live, false);
            music.Directory = "/Songs";
            Directorys.UpdateDirectory(music);
            Assert.Equal("/Songs", Directorys.GetDirectory(music.DirectoryID).Directory);
            Assert.Equal("/Songs/Live", Assert.Single(Directorys.GetDirectorys(account, music.DirectoryID)).Directory);
            Assert.Contains(Directorys.GetDirectorys(account, uc.RootDirID), x => x.Directory == "/Musical");
        }

        protected static UserFile AddFile(UserConfig uc, string folder, string name)
        {
            // The folder is found by its path under the member's root, for example "/Music", and
            // the file row is placed in it.
            UserDisk disk = SpacesDataProvider.Instance().GetUserDiskByName(uc.RootDirID, folder);
            UserFile f = new UserFile();
            f.DirectoryID = disk.CurrentFolder.DirectoryID;
            f.Attribute = FileAttribute.Default;
            f.SourceName = name;
            f.Name = name;
            f.Description = "";
            // The size of 5 matches the five bytes written below. Three files of this kind add up
            // to the 15 that FilesMusicBoxAndAlbum expects.
            f.FileSize = 5;
            f.FileID = SpacesDataProvider.Instance().CreateFile(f);
            // The leading slash is trimmed so Path.Combine appends the folder: "/Music" with
            // "song.mp3" gives upload/<account>/Music/song.mp3.
            File.WriteAllText(Path.Combine("upload", uc.Account, folder.Trim('/'), name), "12345");
            return f;
        }

        [Fact]
        public void FilesMusicBoxAndAlbum()
        {
            string account = NewAccount("m");
            UserConfig uc = Register(account);
            UserFile song = AddFile(uc, "/Music", "song.mp3");
            AddFile(uc, "/Album", "cat.jpg");
            AddFile(uc, "/Album", "notes.txt");

            // The file ID goes into the query string in its Utils.EncryptID form, and
            // GetCurrentFile reads it from this request.
            TestWeb.Request("file.aspx", "Account=" + account + "&FileID=" + Utils.EncryptID(song.FileID));
            UserFile current = Tools.GetCurrentFile();
            Assert.Equal("song.mp3", current.Name);
            Assert.Equal("/Music", current.Directory);
            // The file is expected to carry its folder's path and limits, here the "LR" of the
            // Music folder.
            Assert.Equal("LR", current.Limits);
            Assert.Equal(Path.Combine("upload", account, "Music", "song.mp3"), Tools.GetFilePath(account, current));

            UserConfig read = Users.GetUserConfig(account);
            Assert.Equal("song.mp3", Assert.Single(read.MusicBox).Name);
            // The default album is expected to hold only the picture, not notes.txt.
            Assert.Equal("cat.jpg", Assert.Single(read.DefaultAlbum).Name);
            Assert.Equal(15, Cacher.GetUserSpaceSize(account));

            TestWeb.Request("file.aspx", "Account=" + account + "&FileID=" + Utils.EncryptID(999999));
            // An ID with no file behind it is expected to make GetCurrentFile throw an
            // ApplicationException.
            Assert.Throws<ApplicationException>(() => Tools.GetCurrentFile());
        }

        [Fact]
        public void DownloadKeys()
        {
            string account = NewAccount("y");
            UserConfig uc = Register(account);
            UserFile f = AddFile(uc, "/Music", "key.mp3");
            FileKey fk = new FileKey();
            fk.Account = account;
            fk.FileID = f.FileID;
            fk.Key = NewAccount("key");
            // With one download allowed, the first redemption returns the file's row. After that
            // the key yields no rows, and FileKeyExists gives an empty string.
            fk.DownCount = 1;
            fk.EndTime = DateTime.Now.AddDays(1);
            FileKeys.AddFileKey(fk);
            Assert.Equal(fk.Key, FileKeys.FileKeyExists(account, f.FileID));

            DataView dv = FileKeys.FileKeyToFilePath(fk.Key);
            Assert.Equal(f.FileID, Assert.Single(Cast(dv))["FileID"]);
            Assert.Empty(Cast(FileKeys.FileKeyToFilePath(fk.Key)));
            Assert.Equal(string.Empty, FileKeys.FileKeyExists(account, f.FileID));

            fk.Key = NewAccount("old");
            fk.DownCount = 5;
            // A key that has expired yields nothing even with downloads left, and so does an
            // unknown key.
            fk.EndTime = DateTime.Now.AddDays(-1);
            FileKeys.AddFileKey(fk);
            Assert.Empty(Cast(FileKeys.FileKeyToFilePath(fk.Key)));
            Assert.Empty(Cast(FileKeys.FileKeyToFilePath("no-such-key")));
            fk.Key = string.Empty;
            // A key with an empty string is expected to be refused with an exception.
            Assert.ThrowsAny<Exception>(() => FileKeys.AddFileKey(fk));
        }

        /// <summary>The rows of a redeemed key; the Access provider gives null for none.</summary>
        protected static List<DataRowView> Cast(DataView dv)
        {
            List<DataRowView> rows = new List<DataRowView>();
            if (dv != null) foreach (DataRowView r in dv) rows.Add(r);
            return rows;
        }

        [Fact]
        public void ForumGroupsAndForums()
        {
            // The forum cache is cleared first so groups are read through the current provider.
            // The seeded data is expected to hold exactly one group with one forum.
            Forums.ClearCacheForums();
            ForumGroup group = Assert.Single(Forums.GetForumGroups());
            Forum forum = Assert.Single(group.Forums);
            Assert.Equal(forum.Name, Forums.GetForum(forum.ID).Name);
            Assert.Equal(group.Name, Forums.GetForumGroup(group.ID).Name);
        }

        [Fact]
        public void ForumTopicsAndReplies()
        {
            string account = NewAccount("g");
            Register(account);
            Forum forum = Forums.GetForumGroups()[0].Forums[0];
            Topic t = new Topic();
            t.ForumID = forum.ID;
            t.Account = account;
            t.Subject = "hello";
            t.Content = "first words";
            t.PublishDate = DateTime.Now;
            t.PostStatus = BbsPostStatus.New;
            int id = BbsPosts.Bbs_CreateTopic(t);
            Assert.True(id > 0);
            int total;
            List<Topic> topics = BbsPosts.Bbs_GetPostPaged(new BbsPostPaged(forum.ID, 1, 100), out total);
            // The topic list is expected to show the author's nickname from the member profile
            // that Register set.
            Assert.Equal("Nick " + account, topics.Find(x => x.ID == id).NickName);

            for (int i = 0; i < 3; i++)
            {
                PostItem r = new PostItem();
                r.TopicID = id;
                r.Account = account;
                r.Title = "re " + i;
                r.Content = "reply " + i;
                r.PublishDate = DateTime.Now;
                BbsPosts.Bbs_AddReply(r);
            }
            // The view counts the topic plus its three replies, so the total is 4. At two per
            // page, page 1 holds the topic and "reply 0", and page 2 holds "reply 1" and "reply
            // 2".
            List<PostItem> view = BbsPosts.Bbs_GetPostViewPaged(new BbsPostPaged(id, 1, 2), out total);
            Assert.Equal(4, total);
            Assert.False(view[0].IsReply);
            Assert.Equal("first words", view[0].Content);
            Assert.Equal("reply 0", view[1].Content);
            view = BbsPosts.Bbs_GetPostViewPaged(new BbsPostPaged(id, 2, 2), out total);
            Assert.True(view[0].IsReply);
            Assert.Equal("reply 2", view[1].Content);
            // The flag is true for a reply's ID and false for a topic's.
            PostItem item = BbsPosts.bbs_GetPostItem(view[1].ID, true);
            Assert.Equal("reply 2", item.Content);
            Assert.Equal("hello", BbsPosts.bbs_GetPostItem(id, false).Title);

            BbsPosts.Bbs_SetTopicStatus(id, BbsPostStatus.Lock);
            Topic read = BbsPosts.Bbs_GetPostPaged(new BbsPostPaged(forum.ID, 1, 100), out total).Find(x => x.ID == id);
            Assert.Equal(BbsPostStatus.Lock, read.PostStatus);
            Assert.Equal(3, read.ReplyCount);

            BbsPosts.BBbs_DelReply(view[1].ID);
            BbsPosts.Bbs_GetPostViewPaged(new BbsPostPaged(id, 1, 10), out total);
            Assert.Equal(3, total);
            int before;
            // A page size of 1 is enough here, because only the total is used.
            BbsPosts.Bbs_GetPostPaged(new BbsPostPaged(forum.ID, 1, 1), out before);
            BbsPosts.Bbs_DelTopic(id);
            BbsPosts.Bbs_GetPostPaged(new BbsPostPaged(forum.ID, 1, 1), out total);
            Assert.Equal(before - 1, total);
        }

        [Fact]
        public void ForumProfileAndModerator()
        {
            string account = NewAccount("h");
            Register(account);
            // The forum profile is expected to start from the member's nickname with no topics.
            UserForumConfig ufc = BBS_Users.GetUserForumConfig(account);
            Assert.Equal("Nick " + account, ufc.NickName);
            Assert.Equal(0, ufc.NumTopics);
            ufc.Singnature = "signed";
            ufc.NumTopics = 4;
            BBS_Users.Bbs_UpdateUserForumConfig(ufc);
            ufc = BBS_Users.GetUserForumConfig(account);
            Assert.Equal("signed", ufc.Singnature);
            Assert.Equal(4, ufc.NumTopics);

            Forum forum = Forums.GetForumGroups()[0].Forums[0];
            BBS_Users.Bbs_AddManage(forum.ID, account);
            // The cache is cleared again so the forum is reread with its new moderator.
            Forums.ClearCacheForums();
            Assert.Contains(account, Forums.GetForum(forum.ID).Manager);
            Assert.Null(BBS_Users.GetUserForumConfig("nobody-" + account));
        }

        [Fact]
        public void AMembersLinks()
        {
            string account = NewAccount("n");
            Register(account);
            UserLink link = new UserLink();
            link.Account = account;
            link.LinkName = "Home";
            link.UrlAddress = "http://example.org/";
            link.LinkType = LinkType.Link;
            UserLinks.CreateUserLink(link);
            link.LinkName = "Menu";
            link.LinkType = LinkType.Menu;
            UserLinks.CreateUserLink(link);
            List<UserLink> links = UserLinks.GetUserLinks(account);
            Assert.Equal(2, links.Count);
            // GetLinks filters the list already loaded by type, and FindLink picks one out of it
            // by ID.
            UserLink menu = Assert.Single(UserLinks.GetLinks(links, LinkType.Menu));
            menu.NewWindow = true;
            menu.LinkName = "Edited";
            UserLinks.UpdateUserLink(menu);
            UserLink read = UserLinks.FindLink(UserLinks.GetUserLinks(account), menu.LinkID);
            Assert.Equal("Edited", read.LinkName);
            Assert.True(read.NewWindow);
            UserLinks.DelUserLink(menu.LinkID);
            Assert.Equal("Home", Assert.Single(UserLinks.GetUserLinks(account)).LinkName);
        }

        [Fact]
        public void AMembersLists()
        {
            string account = NewAccount("o");
            Register(account);
            UserList ul = new UserList();
            ul.Account = account;
            ul.Title = "Friends";
            ul.ListType = UserListTyle.Rss;
            ul.Parameter = "p";
            ul.SourceUrl = "http://example.org/rss";
            ul.ID = UserLists.CreateUserList(ul);
            UserList other = new UserList();
            other.Account = account;
            other.Title = "Others";
            other.ListType = UserListTyle.Rss;
            other.Parameter = "q";
            other.SourceUrl = "http://example.org/other";
            other.ID = UserLists.CreateUserList(other);
            ul.Title = "Edited";
            UserLists.UpdateUserList(ul);
            UserLists.DelUserList(other.ID);
            // After one list is deleted, ClearUserList must leave the edited list readable, with
            // its ID, title and type.
            UserLists.ClearUserList(account);
            UserList read = Assert.Single(UserLists.GetUserListByAccount(account));
            Assert.Equal(ul.ID, read.ID);
            Assert.Equal("Edited", read.Title);
            Assert.Equal(UserListTyle.Rss, read.ListType);
            UserLists.DelUserList(read.ID);
            UserLists.ClearUserList(account);
            Assert.Empty(UserLists.GetUserListByAccount(account));
        }
    }

    /// <summary>
    /// Both subclasses share this collection, so xUnit never runs them in parallel. Each
    /// constructor rewrites the same static config and clears the same global cache.
    /// </summary>
    [Collection("provider")]
    public class MySqlJobs : JobTests
    {
        public MySqlJobs() : base("MySqlDataProvider") { }
    }

    [Collection("provider")]
    public class AccessJobs : JobTests
    {
        public AccessJobs() : base("AccessDataProvider") { }

        /// <summary>Job 12: its given SQL Server queries (TOP n, JOIN) run on the Access engine's stand-in only.</summary>
        [Fact]
        public void NewestSpacesAndRecentlyUpdatedBlogs()
        {
            UserConfig uc = Register(NewAccount("w"));
            Post(uc, "fresh");
            // The Cacher results are DataViews, so Cast turns them into rows whether or not any
            // came back.
            Assert.Contains(Cast(Cacher.GetNewBlogs(1000)), r => (string)r["Account"] == uc.Account);
            Assert.Contains(Cast(Cacher.GetNewLoginBlogs(1000)), r => (string)r["Account"] == uc.Account);
            // With one blog asked for, the most recently updated one is this member's, since it
            // has the run's latest post.
            Assert.Equal(uc.Account, Assert.Single(Cast(Blogs.GetNewUpdateBlog(1)))["Account"]);
        }

        /// <summary>Updating the root folder sets the space's guest limits.</summary>
        [Fact]
        public void UpdatingTheRootFolderSetsTheGuestLimits()
        {
            string account = NewAccount("g");
            Register(account);
            UserDirectory root = Directorys.GetUserRootDirectory(account);
            root.Limits = "L";
            Directorys.UpdateDirectory(root);
            // The limits set on the root folder are expected to become the space's GuestLimits.
            Assert.Equal("L", Users.GetUserConfig(account).GuestLimits);
        }

        /// <summary>The provider's own statements: in a transaction, with the new row's ID, and failing aloud.</summary>
        [Fact]
        public void StatementsInTransactionsAndTheirErrors()
        {
            string account = NewAccount("t");
            Register(account);
            // After the swap in the constructor, the data provider instance is the Access
            // provider, which exposes raw statements and transactions.
            Spaces.Data.AccessDataProvider db = (Spaces.Data.AccessDataProvider)SpacesDataProvider.Instance();
            // The {0} placeholder takes the title for each of the two statements below.
            string title = "UPDATE [User_UserConfig] SET [Title]='{0}' WHERE [Account]='" + account + "'";
            db.BeginTrans();
            db.ExeSql(string.Format(title, "undone"));
            // After the rollback, the title is still the one Register set; after the commit,
            // "kept" is read back.
            db.RollbackTrans();
            Assert.Equal("Space of " + account, Users.GetUserConfig(account).Title);
            db.BeginTrans();
            db.ExeSql(string.Format(title, "kept"));
            db.CommitTrans();
            Assert.Equal("kept", Users.GetUserConfig(account).Title);

            // The trailing 0 selects the overload that returns the new row's ID, which the scalar
            // query below uses to find the row.
            int id = db.ExeSql("INSERT INTO [User_Links]([Account], [LinkName], [UrlAddress], [NewWindow], [LinkType]) VALUES('" + account + "', 'a', 'b', 0, 0)", 0);
            Assert.Equal("a", db.ExeSqlScalar("SELECT [LinkName] FROM [User_Links] WHERE [LinkID]=" + id));
            // An unknown table must surface as an exception rather than be ignored.
            Assert.ThrowsAny<Exception>(() => { db.ExecuteNonQuery("UPDATE [NoSuchTable] SET [Title]='x'"); });
        }
    }
}
