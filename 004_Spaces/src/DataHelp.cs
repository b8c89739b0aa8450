/*
 * Turns the current row of an IDataReader into blog, forum, disk, user and site-statistics
 * entities, with one static Load method per entity type. Each method reads only the row the reader
 * already points at and never calls Read, so the caller advances the reader and calls the matching
 * Load once per row. Columns read with a bare cast must be non-NULL and of the exact boxed type,
 * because unboxing DBNull or a different numeric type throws InvalidCastException. Nullable
 * columns are checked against DBNull.Value and either skipped or given a fixed default.
 * LoadDayBook and LoadBlogComment end by passing the entry to SetUrlPattern, which fills its Link
 * from the post type.
 */
namespace Spaces
{
    using System;
    using System.Data;
    using System.Text;
    using System.Web;

    using Spaces.Blog;
    using Spaces.BBS;
    /// <summary>
    /// 数据帮助类
    /// </summary>
    public class DataHelp
    {
        /// <summary>
        /// 填充实体结构至BlogCategory
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static BlogCategory LoadBlogCategory(IDataReader dr)
        {
            // CategoryType is unboxed as byte before the enum conversion, so the column must come
            // back as a byte, such as a SQL Server tinyint; a boxed int would throw here.
            BlogCategory blogCategory = new BlogCategory
            {
                BlogID = (int)dr["BlogID"],
                CategoryID = (int)dr["CategoryID"],
                Title = (string)dr["Title"],
                IsActive = (bool)dr["Active"],
                CategoryType = (BlogCategoryType)(byte)dr["CategoryType"],
            };

            // ParentID and Description keep the property defaults when the row holds NULL, so a
            // category with no parent gets no ParentID assigned at all.
            if (dr["ParentID"] != DBNull.Value )
            {
                blogCategory.ParentID = (int)dr["ParentID"];
            }
            if (dr["Description"] != DBNull.Value)
            {
                blogCategory.Description = (string)dr["Description"];
            }
            return blogCategory;
        }

        public static DayBook LoadDayBook(IDataReader dr)
        {
            DayBook dayBook = new DayBook();
            // BlogID through PostType are unboxed directly, so a NULL in any of them throws
            // InvalidCastException.
            dayBook.BlogID = (int)dr["BlogID"];
            dayBook.Author = (string)dr["Author"];
            
            dayBook.DateAdded = (DateTime)dr["DateAdded"];
            dayBook.DateUpdated = (DateTime)dr["DateUpdated"];
            dayBook.FeedBackCount = (int)dr["FeedBackCount"];
            dayBook.ID = (int)dr["ID"];
            dayBook.ParentID =(int) dr["ParentID"];
            // PostType is read before the type-specific columns below because it decides which of
            // them are read and which link SetUrlPattern builds.
            dayBook.PostType = (PostType)(int)dr["PostType"];
            // A NULL body becomes an empty string rather than null, so callers can use Text
            // without a null check.
            if (DBNull.Value != dr["Text"])
            {
                dayBook.Text = (string)dr["Text"];
            }
            else
            {
                dayBook.Text = string.Empty;
            }
            dayBook.Title = (string)dr["Title"];
            
            // TitleUrl, SourceName, WebCount and AggCount are optional and keep their default
            // values when NULL.
            if (dr["TitleUrl"] != DBNull.Value)
            {
                dayBook.TitleUrl = (string)dr["TitleUrl"];
            }
            if (dr["SourceName"] != DBNull.Value)
            {
                dayBook.SourceName = (string)dr["SourceName"];
            }
            if (dr["WebCount"] != DBNull.Value)
            {
                dayBook.WebCount = (int)dr["WebCount"];
            }
            if (dr["AggCount"] != DBNull.Value)
            {
                dayBook.AggCount = (int)dr["AggCount"];
            }
            // Tags arrive as one comma-separated string: "a,b" adds "a" and "b", while "a,,b" also
            // adds an empty tag because Split keeps empty pieces and nothing is trimmed. Any
            // exception in this block, such as a failed column lookup, is swallowed, and the entry
            // keeps the tags added before it.
            try
            {
                //是否有标签。
                if (dr["tags"] != DBNull.Value)
                {
                    string tagdate = dr["tags"].ToString();
                    string[] temp = tagdate.Split(',');
                    foreach (string s in temp)
                    {
                        dayBook.Tags.Add(s);
                    }
                }
            }
            catch
            {
            }

            // Account, EnableComment, Hiding and Price are read only for articles and blog posts,
            // so queries for other post types may leave these columns out, and those entries keep
            // the defaults.
            if (dayBook.PostType == PostType.Article ||
                dayBook.PostType == PostType.BlogPost)
            {
                dayBook.Account = (string)dr["Account"];
                dayBook.EnableComment = (bool)dr["EnableComment"];
                dayBook.Hiding = (bool)dr["Hiding"];
                dayBook.Price = (int)dr["Price"];
                
            }
            // SetUrlPattern must run after Account is filled, because the blog-post link is built
            // from entry.Account.
            SetUrlPattern(dayBook);
            return dayBook;
        }
        /// <summary>
        /// Maps a comment row as the comment queries select it: no BlogID, Account may be empty.
        /// </summary>
        public static DayBook LoadBlogComment(IDataReader dr)
        {
            // Counters, tags, SourceName and the post-only flags are never read here, so they keep
            // the DayBook defaults.
            DayBook comment = new DayBook();
            comment.ID = (int)dr["ID"];
            comment.ParentID = (int)dr["ParentID"];
            comment.PostType = (PostType)(int)dr["PostType"];
            comment.Author = (string)dr["Author"];
            comment.Title = (string)dr["Title"];
            comment.Text = dr["Text"] != DBNull.Value ? (string)dr["Text"] : string.Empty;
            if (dr["TitleUrl"] != DBNull.Value)
            {
                comment.TitleUrl = (string)dr["TitleUrl"];
            }
            comment.DateAdded = (DateTime)dr["DateAdded"];
            // Account is cast without a DBNull check, so the column must hold a non-NULL value
            // even when that value is an empty string.
            comment.Account = (string)dr["Account"];
            // For Comment and PingTrack types, SetUrlPattern links to the parent post using
            // SelroRelContext.Current.Account, so the result depends on the ambient context at
            // call time.
            SetUrlPattern(comment);
            return comment;
        }

        public static Link LoadLink(IDataReader dr)
        {
            Link link = new Link();
            link.BlogID = (int)dr["BlogID"];
            link.CategoryID = (int)dr["CategoryID"];
            link.IsActive = (bool)dr["Active"];
            // LinkID is the only optional column here. A NULL leaves it at its default, while
            // PostID and Updated must be present.
            if (dr["LinkID"] != DBNull.Value)
            {
                link.LinkID = (int)dr["LinkID"];
            }
            link.NewWindow = (bool)dr["NewWindow"];
            link.PostID = (int)dr["PostID"];
            link.Updated = (DateTime)dr["Updated"];
            
            return link;
        }
        /// <summary>
        /// 填充实体结构至TagItem
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static TagItem LoadTagItem(IDataReader dr)
        {
            TagItem tagItem = new TagItem();
            // Both columns are required and are copied exactly as stored.
            tagItem.TagName = (string)dr["TagName"];
            tagItem.RefCount = (int)dr["RefCount"];
            return tagItem;
        }

        /// <summary>
        /// Chooses entry.Link by post type. Blog posts use the entry's own Account and ID, articles
        /// and messages delegate to BlogUrls, and PingTrack and Comment entries point at the parent
        /// post (ParentID) under the current context's account. Any other type leaves Link
        /// unchanged.
        /// </summary>
        static void SetUrlPattern(DayBook entry)
        {
            switch (entry.PostType)
            {
                case PostType.BlogPost:
                    entry.Link = Globals.GetSiteUrls().BlogView(entry.Account, entry.ID);
                    break;
                case PostType.Article:
                    entry.Link = BlogUrls.ArticleUrl(entry);
                    break;
                case PostType.Message:
                    entry.Link = BlogUrls.MessageUrl(entry);
                    break;
                case PostType.PingTrack:
                case PostType.Comment:
                    entry.Link = Globals.GetSiteUrls().BlogView(SelroRelContext.Current.Account, entry.ParentID);
                    break;
                case PostType.Article | PostType.BlogPost:
                    break;
                default:
                    break;
            }
        }

       

        public static PostItem LoadPostItem(IDataReader dr)
        {
            PostItem model = new PostItem();
            model.Account = (string)dr["Account"];
            model.Content = (string)dr["Content"];
            model.ID = (int)dr["ID"];
            // Any non-zero IsReply counts as a reply: 0 gives false, while 1 or 2 give true. The
            // column must be an int, because unboxing a bool as int would throw.
            model.IsReply = ((int)dr["IsReply"] == 0) ? false : true;
            if (dr["NickName"] != DBNull.Value)
            {
                model.NickName = (string)dr["NickName"];
            }
            else
            {
                // A NULL NickName falls back to the literal "guest", whereas AvatarImage and
                // Signature fall back to empty strings.
                model.NickName = "guest";
            }
            if (dr["AvatarImage"] != DBNull.Value)
            {
                model.AvatarImage = (string)dr["AvatarImage"];
            }
            else
            {
                model.AvatarImage = string.Empty;
            }
            model.PublishDate = (DateTime)dr["PublishDate"];
            // The Subject column feeds Title.
            model.Title = (string)dr["Subject"];
            model.PostCount = (int)dr["PostCount"];
            model.ReplyCount = (int)dr["ReplyCount"];
            // RankImage and RankName have no NULL check, so every post row needs non-NULL rank
            // columns.
            model.RankImage = (string)dr["RankImage"];
            model.RankName = (string)dr["RankName"];
            model.Created = (DateTime)dr["Created"];

            //签名
            if (dr["Signature"] != DBNull.Value)
            {
                model.Signature = (string)dr["Signature"];
            }
            else
            {
                model.Signature = string.Empty;
            }
            return model;
        }

        #region Bbs
        /// <summary>
        /// 得到一个帖子的信息
        /// </summary>
        /// <param name="dr">数据中心</param>
        /// <returns></returns>
        public static Topic LoadBbsPost(System.Data.IDataReader dr)
        {
            Topic post = new Topic();
            post.Account = (string)dr["Account"];
            post.Content = (string)dr["Content"];
            post.ID = (int)dr["ID"];
            post.LastReplyAccount = (string)dr["LastReplyAccount"];
            post.LastReplyDate = (DateTime)dr["LastReplyDate"];
            // Missing LastReplyUser and NickName values are replaced with the same fixed
            // placeholder text, so neither is left null.
            if (dr["LastReplyUser"] != DBNull.Value)
            {
                post.LastReplyUser = (string)dr["LastReplyUser"];
            }
            else
            {
                post.LastReplyUser = "不详";
            }
            post.ForumID = (int)dr["ForumID"];
            if (dr["NickName"] != DBNull.Value)
            {
                post.NickName = (string)dr["NickName"];
            }
            else
            {
                post.NickName = "不详";
            }
            post.PersonalForumID = (int)dr["PersonalForumID"];
            // The post type comes from the Type column and the status from status; both must be
            // int-typed for the unboxing to succeed.
            post.PostType = (BbsPostType)(int)dr["Type"];
            post.PublishDate = (DateTime)dr["PublishDate"];
            post.ReadCount = (int)dr["ReadCount"];
            post.ReplyCount = (int)dr["ReplyCount"];
            post.Subject = (string)dr["Subject"];
            post.PostStatus = (BbsPostStatus)(int)dr["status"];
            return post;
        }

        /// <summary>
        /// 得到Forum记录集中的实例
        /// </summary>
        /// <param name="dr">数据集</param>
        /// <returns></returns>
        public static Forum LoadForum(System.Data.IDataReader dr)
         {
            Forum forum = new Forum();
            forum.Description = (string)dr["Description"];
            forum.Hidden = (bool)dr["Hidden"];
            forum.ID = (int)dr["ID"];
            forum.IsPublic = (bool)dr["IsPublic"];
            // Nullable text columns default to empty strings, so later code never sees null for
            // LastAccount, LastNickName or Manager.
            if (dr["LastAccount"] != DBNull.Value)
            {
                forum.LastAccount = (string)dr["LastAccount"];
            }
            else
            {
                forum.LastAccount = string.Empty;
            }
            if (dr["LastNickName"] != DBNull.Value)
            {
                forum.LastNickName = (string)dr["LastNickName"];
            }
            else
            {
                forum.LastNickName = string.Empty;
            }
            if (dr["LastPosted"] != DBNull.Value)
            {
                forum.LastPosted = (DateTime)dr["LastPosted"];
            }
            else
            {
                // A forum whose LastPosted is NULL gets a fixed sentinel date, so LastPosted is
                // never left at the DateTime default.
                forum.LastPosted = new DateTime(1900, 9, 8);
            }
            forum.Locked = (bool)dr["Locked"];
            forum.Name = (string)dr["Name"];
            forum.NumPosts = (int)dr["NumPosts"];
            forum.NumTopics = (int)dr["NumTopics"];
            forum.ParentID = (int)dr["ParentID"];
            forum.SortOrder = (int)dr["SortOrder"];
            forum.Theme = (string)dr["Theme"];
            // LastTopicID has no NULL check, so it is required even when LastPosted is NULL.
            forum.LastTopicID = (int)dr["LastTopicID"];
            if (dr["Manager"] != DBNull.Value)
            {
                forum.Manager = (string)dr["Manager"];
            }
            else
            {
                forum.Manager = string.Empty;
            }
            return forum;
        }



        /// <summary>
        /// 得到BbsUserConfig中的实例
        /// </summary>
        /// <param name="dr">数据中心</param>
        /// <returns></returns>
        public static UserForumConfig LoadUserForumConfig(System.Data.IDataReader dr)
        {
            UserForumConfig config = new UserForumConfig();
            // Every column is read with a bare cast, so a NULL anywhere throws
            // InvalidCastException, including AvatarImage or Signature, which other loaders treat
            // as optional.
            config.Account = (string)dr["Account"];
            config.Approved = (bool)dr["Approved"];
            config.AvatarImage = (string)dr["AvatarImage"];
            config.NickName = (string)dr["NickName"];
            config.NumReply = (int)dr["NumReply"];
            config.NumTopics = (int)dr["NumTopics"];
            // RankImage, RankName and Signature land in RandImage, RandName and Singnature, so the
            // column names and the property names differ.
            config.RandImage = (string)dr["RankImage"];
            config.RandName = (string)dr["RankName"];
            config.RankID = (int)dr["RankID"];
            config.Singnature = (string)dr["Signature"];
            config.Theme = (string)dr["Theme"];
            return config;
        }



        #endregion

        #region SelroRel
        /// <summary>
        /// 填充实体结构至UserDirectory
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static UserDirectory LoadUserDirectory(IDataReader dr)
        {
            UserDirectory userDir = new UserDirectory
            {
                DirectoryID = (int)dr["DirectoryID"],
                Account = (string)dr["Account"],
                Attribute = (Attribute)(int)dr["Attribute"],
                Created = (DateTime)dr["Created"],
                Description = (string)dr["Description"],
                Directory = (string)dr["Directory"],
                ParentID = (int)dr["ParentID"],
                Updated = (DateTime)dr["Updated"]
            };

            // Limits and Password default to empty strings, so a directory without either reads as
            // empty rather than null.
            if (dr["Limits"] != DBNull.Value)
            {
                userDir.Limits = (string)dr["Limits"];
            }
            else
            {
                userDir.Limits = string.Empty;
            }
            if (dr["Password"] != DBNull.Value)
            {
                userDir.Password = (string)dr["Password"];
            }
            else
            {
                userDir.Password = string.Empty;
            }
            return userDir;
        }
        public static UserConfig LoadUserConfig(IDataReader dr)
        {
            UserConfig config = new UserConfig();
            config.Account = (string)dr["Account"];
            if (dr["AvatarImage"] != DBNull.Value)
            {
                config.AvatarImage = (string)dr["AvatarImage"];
            }
            else
            {
                config.AvatarImage = string.Empty;
            }
            // GuestLimits through GroupName are required; only the columns checked below have
            // fallbacks.
            config.GuestLimits = (string)dr["GuestLimits"];
            config.TotalSize = (int)dr["TotalSize"];
            config.Created = (DateTime)dr["Created"];
            config.Encoding = (int)dr["Encoding"];
            config.GroupID = (int)dr["GroupID"];
            config.GroupName = (string)dr["GroupName"];
            if (dr["Server"] != DBNull.Value)
            {
                config.Server = (string)dr["Server"];
            }
            else
            {
                config.Server = string.Empty;
            }
            if (dr["Title"] != DBNull.Value)
            {
                config.Title = (string)dr["Title"];
            }
            else
            {
                config.Title = "";
            }
            // A missing Theme or Language falls back to "Default" or "zh-CN", while Title, Server
            // and Description fall back to empty strings.
            if (dr["Theme"] != DBNull.Value)
            {
                config.Theme = (string)dr["Theme"];
            }
            else
            {
                config.Theme = "Default";
            }
            if (dr["Language"] != DBNull.Value)
            {
                config.Language = (string)dr["Language"];
            }
            else
            {
                config.Language = "zh-CN";
            }
            config.BlogID = (int)dr["BlogID"];
            config.RootDirID = (int)dr["RootDirID"];
            config.EnableBlog = (bool)dr["EnableBlog"];
            config.EnableDisk = (bool)dr["EnableDisk"];
            config.ShowCommentCount = (int)dr["ShowCommentCount"];
            config.ShowPostCount = (int)dr["ShowPostCount"];
            if (dr["Description"] != DBNull.Value)
            {
                config.Description = (string)dr["Description"];
            }
            else
            {
                config.Description = string.Empty;
            }
            // The Layout blob is handed to DeserializeLayout only when present; a NULL leaves the
            // layout as the UserConfig constructor set it.
            if (dr["Layout"] != DBNull.Value)
            {
                config.DeserializeLayout((byte[])dr["Layout"]);
            }

            return config;
        }


        public static User LoadUser(IDataReader dr)
        {
            User user = new User();
            user.Account = (string)dr["Account"];
            // Address stays unset when NULL, unlike City, IDNumber, Phone and Question, which
            // always receive a value.
            if (dr["Address"] != DBNull.Value)
            {
                user.Address = (string)dr["Address"];
            }
            user.Answer = (string)dr["Answer"];
            if (dr["City"] != DBNull.Value)
            {
                user.City = (string)dr["City"];
            }
            else
            {
                // A NULL City becomes the string "-1" rather than an empty string.
                user.City = "-1";
            }
            user.Created = (DateTime)dr["Created"];
            user.Email = (string)dr["Email"];
            if (dr["IDNumber"] != DBNull.Value)
            {
                user.IdNumber = (string)dr["IDNumber"];
            }
            else
            {
                user.IdNumber = string.Empty;
            }
            user.DateLastLogin = (DateTime)dr["DateLastLogin"];
            user.LastIP = (string)dr["LastIP"];
            user.Password = (string)dr["Password"];
            if (dr["Phone"] != DBNull.Value)
            {
                user.Phone = (string)dr["Phone"];
            }
            else
            {
                user.Phone = string.Empty;
            }
            if (dr["Question"] != DBNull.Value)
            {
                user.Question = (string)dr["Question"];
            }
            else
            {
                user.Question = string.Empty;
            }
            user.RegIP = (string)dr["RegIP"];
            user.Gender = (Gender)(int)dr["Gender"];
            user.NickName = (string)dr["NickName"];

            // A NULL Birthday makes the unboxing throw, and the catch turns that, or any other
            // failure reading the column, into a fixed sentinel date.
            try
            {
                user.Birthday = (DateTime)dr["Birthday"];
            }
            catch
            {
                user.Birthday = new DateTime(1900, 01, 01);
            }
            return user;
        }

        /// <summary>
        /// 填充实体结构至UserFile
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static UserFile LoadUserFile(IDataReader dr)
        {
            UserFile file = new UserFile();
            file.Attribute = (FileAttribute)(int)dr["Attribute"];
            file.Created = (DateTime)dr["Created"];

            if (dr["Description"] != DBNull.Value)
            {
                file.Description = (string)dr["Description"];
            }
            else
            {
                file.Description = string.Empty;
            }
            file.DirectoryID = (int)dr["DirectoryID"];
            // Directory is optional and stays unset when NULL.
            if (dr["Directory"] != DBNull.Value)
            {
                file.Directory = (string)dr["Directory"];
            }
            file.FileID = (int)dr["FileID"];
            file.FileSize = (int)dr["FileSize"];
            file.Hits = (int)dr["Hits"];
            file.Name = (string)dr["Name"];
            file.Price = (int)dr["Price"];
            file.SourceName = (string)dr["SourceName"];
            file.Updated = (DateTime)dr["Updated"];

            if (file.Description != null && file.Description.StartsWith("http://"))
            {
                file.DesLink = file.Description;
            }

            // The last three columns fill the folder fields: the Password column goes into
            // FolderPassword, and none of them is checked for NULL.
            file.FolderAttribute = (Attribute)(int)dr["FolderAttribute"];
            file.FolderPassword = (string)dr["Password"];
            file.Limits = (string)dr["Limits"];

            return file;
        }

        public static UserLink LoadUserLink(IDataReader dr)
        {
            UserLink link = new UserLink();
            link.Account = (string)dr["Account"];
            link.LinkID = (int)dr["LinkID"];
            // LinkType is unboxed from an int, and every column of a link row is required.
            link.LinkType = (LinkType)(int)dr["LinkType"];
            link.NewWindow = (bool)dr["NewWindow"];
            link.UrlAddress = (string)dr["UrlAddress"];
            link.LinkName = (string)dr["LinkName"];
            return link;
        }



        public static UserList LoadUserList(IDataReader dr)
        {
            UserList list = new UserList();
            list.ID = (int)dr["ID"];
            list.Account = (string)dr["Account"];
            // ListType is cast to UserListTyle from an int; Description is the only column that
            // may be NULL.
            list.ListType = (UserListTyle)(int)dr["ListType"];
            list.Parameter = (string)dr["Parameter"];
            list.SourceUrl = (string)dr["SourceUrl"];
            list.Title = (string)dr["Title"];
            if (dr["Description"] != DBNull.Value)
            {
                list.Description = (string)dr["Description"];
            }
            return list;
        }


        public static SiteStatus LoadSiteStatus(IDataReader dr)
        {
            SiteStatus status = new SiteStatus();
            status.BlogCategoryCount = (int)dr["BlogCategoryCount"];
            status.CommentCount = (int)dr["CommentCount"];
            status.DirectoryCount = (int)dr["DirectoryCount"];
            status.FileCount = (int)dr["FileCount"];
            status.FileKeyCount = (int)dr["FileKeyCount"];
            // Convert.ToInt64 accepts whatever numeric type the column boxes, such as an int or a
            // long, while the (int) casts around it require an exact Int32.
            status.FileSize = Convert.ToInt64(dr["FileSize"]);
            status.LinkCount = (int)dr["LinkCount"];
            status.ListCount = (int)dr["ListCount"];
            status.PostCount = (int)dr["PostCount"];
            status.PostHitCount = (int)dr["PostHitCount"];
            status.TagCount = (int)dr["TagCount"];
            status.TagRefCount = (int)dr["TagRefCount"];
            status.UserCount = (int)dr["UserCount"];


            return status;
        }

        #endregion

    }
}
