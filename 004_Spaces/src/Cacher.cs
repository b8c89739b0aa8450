/*
 * Read-through caching over the ASP.NET Cache reached through SelroRelContext.Current.Context.
 * Each getter formats a key from a template and its arguments and returns the cached object if one
 * is there. On a miss it loads from SpacesDataProvider, Users or the file system and stores the
 * result. Most stores go through CacherCache, which keeps only non-null values and gives them an
 * absolute expiry of CacheTime seconds. The space size is stored through the indexer instead. User
 * configs are cached under both an account key and a blog-ID key. The Clear methods remove keys so
 * that the next get reloads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Caching;

namespace Spaces
{
    /// <summary>
    /// 全站缓存管理。
    /// </summary>
    public class Cacher
    {
        /// <summary>
        /// 缓存时间长度（按照秒算）
        /// </summary>
        public enum CacheTime
        {
            /// <summary>
            /// 短
            /// </summary>
            Short = 10,
            /// <summary>
            /// 中等
            /// </summary>
            Medium = 20,
            /// <summary>
            /// 长
            /// </summary>
            Long = 30
        }

        /// <summary>
        /// Gives one entry per account, such as "userList_" followed by the account.
        /// </summary>
        private const string userListKey = "userList_{0}";

        /// <summary>
        /// 缓存操作
        /// </summary>
        /// <param name="cacheKey"></param>
        /// <param name="obj"></param>
        /// <param name="ct"></param>
        public static void CacherCache(string cacheKey, object obj, CacheTime ct)
        {
            // A null obj is dropped silently, so a lookup that finds nothing is repeated on every
            // call. TimeSpan.Zero means no sliding expiry: with CacheTime.Medium the item is
            // removed about 20 seconds after insertion, however often it is read. Insert replaces
            // any entry already under the key.
            if (obj != null)
                SelroRelContext.Current.Context.
                    Cache.Insert(cacheKey, obj, null, DateTime.Now.AddSeconds((int)ct), TimeSpan.Zero, CacheItemPriority.Normal, null);
        }

        private static readonly string SpaceSizeKey = "UserSpaceSize_{0}";

        /// <summary>
        /// 获取某个用户的空间大小
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        public static long GetUserSpaceSize(String account)
        {
            string key = String.Format(SpaceSizeKey, account);
            // The cache indexer returns null when the key is absent or has expired.
            object oSpaceSize = SelroRelContext.Current.Context.Cache[key];
            if (oSpaceSize == null)
            {
                // On a miss the size comes from Utils.GetFileSize on UploadFilesPath combined with
                // the account.
                oSpaceSize = Utils.GetFileSize(System.IO.Path.Combine(Config.GetConfig().UploadFilesPath, account));
                // The indexer stores the value with no expiry, so it stays until ClearSpaceSize
                // removes it or the cache evicts it.
                SelroRelContext.Current.Context.Cache[key] = oSpaceSize;
            }
            // The stored object is converted to long whether it came from the cache or was just
            // computed.
            return Convert.ToInt64(oSpaceSize);
        }

        public static List<UserList> GetUserListByAccount(string account)
        {
            string key = String.Format(userListKey, account);
            // With "as", an entry of another type under this key reads as null and causes a
            // reload.
            List<UserList> list = SelroRelContext.Current.Context.Cache[key] as List<UserList>;
            if (list == null)
            {
                list = SpacesDataProvider.Instance().GetUserListByAccount(account);
                // A null list is not cached, so the provider is queried again on the next call.
                Cacher.CacherCache(key, list, CacheTime.Medium);
            }
            return list;
        }


        /// <summary>
        /// Drops the cached list; the next GetUserListByAccount reloads it from the provider.
        /// </summary>
        public static void ClearUserList(string account)
        {
            string key = String.Format(userListKey, account);
            SelroRelContext.Current.Context.Cache.Remove(key);
        }

        /// <summary>
        ///  清除所用户空间的缓存
        /// </summary>
        /// <returns></returns>
        public static void ClearSpaceSize(string account)
        {
            // Removes the stored size so the next GetUserSpaceSize recomputes it from the upload
            // folder.
            string key = String.Format(SpaceSizeKey, account);
            SelroRelContext.Current.Context.Cache.Remove(key);
        }

        private static readonly string UserKey = "Account-{0}-lanlan";
        public static User GetUser(string account)
        {
            string key = String.Format(UserKey, account);
            // This is a direct cast, so a non-User object under this key would throw rather than
            // reload.
            User user = (User)SelroRelContext.Current.Context.Cache[key];
            if (user == null)
            {
                user = Users.GetUser(account);
                // Users.GetUser returning null leaves nothing cached, and the next call queries
                // again.
                CacherCache(key, user, CacheTime.Medium);
            }
            return user;
        }

        public static DataView GetNewUpdateBlog(int count)
        {
            // The count is part of the key, so GetNewUpdateBlog(5) and GetNewUpdateBlog(10) are
            // cached separately.
            string key = String.Format("new_blog_update_{0}", count);
            // The query groups posts with postType 1 per account, title and blog, and returns the
            // top count groups by latest DateAdded. The count is an int, so only digits enter the
            // SQL text.
            string sql = "SELECT  top " + count + " bc.BlogID,uc.Account ,uc.title,max(post.DateAdded) FROM [Blog_Content] post ";
            sql += "join blog_Config bc on (post.BlogID=bc.BlogID and post.postType=1 )\r\n join user_UserConfig uc on (uc.Account=bc.Account)\r\n";
            sql += "group by uc.Account,uc.Title ,bc.BlogID\r\norder by max(post.DateAdded) desc";

            DataView dv = (DataView)SelroRelContext.Current.Context.Cache[key];
            if (dv == null)
            {
                // The query runs only on a miss; the SQL string is built on every call.
                dv = SpacesDataProvider.Instance().GetDataView(sql);
                CacherCache(key, dv, CacheTime.Medium);
            }
            return dv;
        }

        public static List<TagItem> GetTagTop(int blogID, int count)
        {
            // The key combines blog and count, for example blogID 7 and count 10 give
            // "myblog_TagTop_7_10".
            string key = string.Format("myblog_TagTop_{0}_{1}", blogID, count);
            object cache = SelroRelContext.Current.Context.Cache[key];
            if (cache == null)
            {
                cache = SpacesDataProvider.Instance().GetTagTop(blogID, count);
                CacherCache(key, cache, CacheTime.Medium);
            }
            return (List<TagItem>)cache;
        }

        public static DataView GetNewBlogs(int count)
        {
            string key = String.Format("new_New_Blogs_{0}", count);
            // Newest accounts first, ordered by users.Created and joined to their blog config.
            string sql = "SELECT  top " + count + " bc.BlogID,uc.[Account], uc.[Title] FROM [User_UserConfig] uc join users on (uc.Account=users.Account) join [Blog_Config] bc on (bc.Account=users.Account) order by  users.[Created] desc";
            DataView dv = (DataView)SelroRelContext.Current.Context.Cache[key];
            if (dv == null)
            {
                dv = SpacesDataProvider.Instance().GetDataView(sql);
                CacherCache(key, dv, CacheTime.Medium);
            }
            return dv;
        }

        public static DataView GetNewLoginBlogs(int count)
        {
            string key = String.Format("new_New_Login_Blogs_{0}", count);
            // Same shape as GetNewBlogs, but ordered by the most recent DateLastLogin.
            string sql = "SELECT  top " + count + " bc.BlogID,uc.[Account], uc.[Title] FROM [User_UserConfig] uc join users on (uc.Account=users.Account) join [Blog_Config] bc on (bc.Account=users.Account) order by   users.[DateLastLogin] desc";
            DataView dv = (DataView)SelroRelContext.Current.Context.Cache[key];
            if (dv == null)
            {
                dv = SpacesDataProvider.Instance().GetDataView(sql);
                CacherCache(key, dv, CacheTime.Medium);
            }
            return dv;
        }

        public static User GetUserByBlogID(int blogID)
        {
            // Goes through two cached lookups: blog ID to config, then account to user. An unknown
            // blog ID gives null.
            UserConfig config = Cacher.GetUserConfigByBlogID(blogID);
            return config == null ? null : Cacher.GetUser(config.Account);
        }

        /// <summary>
        /// Accounts and blog IDs use the same template, so blog 12 is stored under
        /// "Account-Config-12-".
        /// </summary>
        private static readonly string ConfigKey = "Account-Config-{0}-";
        public static UserConfig GetUserConfig(string account)
        {
            string key = String.Format(ConfigKey, account);
            UserConfig config = (UserConfig)SelroRelContext.Current.Context.Cache[key];
            if (config == null)
            {
                config = Users.GetUserConfig(account);
                CacherCache(key, config, CacheTime.Medium);
                // Also stores the config under its blog-ID key, so a later GetUserConfigByBlogID
                // hits without a second load.
                if (config != null)
                    CacherCache(String.Format(ConfigKey, config.BlogID), config, CacheTime.Medium);
            }
            return config;
        }

        public static UserConfig GetUserConfigByBlogID(int blogID)
        {
            string key = String.Format(ConfigKey, blogID);
            UserConfig config = (UserConfig)SelroRelContext.Current.Context.Cache[key];
            if (config == null)
            {
                config = Users.GetUserConfigByBlogID(blogID);
                CacherCache(key, config, CacheTime.Medium);
                // The mirror of GetUserConfig: the account key is filled as well, so both lookups
                // share one loaded object.
                if (config != null)
                    CacherCache(String.Format(ConfigKey, config.Account), config, CacheTime.Medium);
            }
            return config;
        }

        /// <summary>
        /// Calls GetUserConfig first, which may load and cache the config, only to learn the blog
        /// ID. It then removes both keys. If no config exists, blogID stays 0 and the key
        /// "Account-Config-0-" is removed.
        /// </summary>
        public static void ClearUserConfigCache(string account)
        {
            UserConfig config = GetUserConfig(account);
            int blogID = 0;
            if (config != null)
            {
                blogID = config.BlogID;
            }
            SelroRelContext.Current.Context.Cache.Remove(String.Format(ConfigKey, account));
            SelroRelContext.Current.Context.Cache.Remove(String.Format(ConfigKey, blogID));
        }

        public static void ClearCommentCache(int EntryID)
        {
        }
    }
}
