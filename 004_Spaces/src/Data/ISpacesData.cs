/*
 * Declares the data-access contract for a community site covering blog categories, direct SQL
 * helpers, domains, user files and folders, users with their configs, lists and links, blog posts
 * and feedback, and BBS forums, topics and replies. Members are grouped into regions and take or
 * return model objects, numeric IDs or account strings. Every paged query takes a paging object
 * and hands back a total record count through an out parameter alongside the returned page.
 */
namespace Spaces.Data {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using Spaces.BBS;
    using Spaces.Blog;
    #region 抽象接口封装

    /// <summary>
    /// Code that uses this interface can switch to any class that implements it, so a new member
    /// must be added to every implementing class.
    /// </summary>
    public interface ISpacesData {
        #region 博文分类操作
        int CreateBlogCategory(BlogCategory bc);

        int UpdateBlogCategory(BlogCategory bc);

        int DelBlogCategory(int categoryID);

        BlogCategory GetBlogCategory(int categoryID);

        List<BlogCategory> GetBlogCategoryByAccount(string account);

        List<BlogCategory> GetBlogCategoryByBlogID(int blogID);

        List<BlogCategory> GetBlogCategoryByPostID(int postID);

        #endregion

        #region 全局操作

        /// <summary>
        /// These four calls take a complete SQL string with no separate parameters, so the caller
        /// must put every value into the text before the call.
        /// </summary>
        int ExecuteNonQuery(string sql);

        DataRow GetDataRow(string sql);

        DataView GetDataView(string sql);

        DataTable GetTable(string sql);

        SiteStatus GetSiteStatus();

        #endregion

        #region 域名

        bool CreateDomain(Domain d);

        bool UpdateDomain(Domain d);

        Domain GetDomain(string account);

        /// <summary>
        /// Unlike GetDomain, this takes a table the caller has already loaded, for example from
        /// GetTable, and builds the Domain from it.
        /// </summary>
        Domain FillDomain(DataTable dt);

        #endregion

        #region 文件操作

        List<UserFile> GetDefaultRes(int parentID, string defaultCategory, int count);

        /// <summary>
        /// This batch call returns void, so the caller gets back no new IDs. CreateFile, the
        /// single-item form, returns an int.
        /// </summary>
        void CreateDirectorys(List<UserDirectory> dirList);

        int UpdateDirectory(UserDirectory ud);

        int DelFolder(int directoryID);

        int CreateFile(UserFile uf);

        void CreateFiles(List<UserFile> list);

        void UpdateFile(UserFile uf);

        void DelFile(int fileID);

        void DelFiles(List<int> IDs);

        /// <summary>
        /// 读取站点用户的网盘文件列表
        /// </summary>
        List<UserFile> GetFiles(int directoryID);

        /// <summary>
        /// 判断给出的访问密钥是否有效，是否过期
        /// </summary>
        string FileKeyExists(string Account, int fileID);

        /// <summary>
        /// 通过文件密钥转化为文件地址列表
        /// </summary>
        DataView FileKeyToFilePath(string FileKey);

        /// <summary>
        /// FileKeyExists looks keys up by account and file ID. FileKeyToFilePath looks them up by
        /// the key string.
        /// </summary>
        void AddFileKey(FileKey fk);

        /// <summary>
        /// Like FindPosts, this takes a whole SQL statement as text, not a directory or account.
        /// </summary>
        List<UserFile> GetFilesBySql(string sql);

        /// <summary>
        /// 读取用户目录下的所有文件和文件夹
        /// </summary>
        List<UserDirectory> GetUserDirectorys(string Account, int DirectoryID);

        /// <summary>
        /// 获取当前文件夹下的所有文件和文件夹
        /// </summary>
        UserDirectory GetUserDirectory(string account, int DirectoryID);

        /// <summary>
        /// 读取指定文件
        /// </summary>
        UserFile GetFile(int fileID);

        /// <summary>
        /// One lookup is by folder ID alone. GetUserDiskByName needs the parent ID and the
        /// directory name together.
        /// </summary>
        UserDisk GetUserDisk(int folderID);

        UserDisk GetUserDiskByName(int parentID, string directory);

        #endregion

        #region 用户操作

        bool AccountExists(string account);

        int CreateUser(User u);

        int CreateUserConfig(UserConfig uc);

        int DelPost(int postID);

        void DelUser(string account);

        /// <summary>
        /// Both alphabetical variants take the same PagedUser input as the plain paged calls and
        /// also report the total through an out parameter.
        /// </summary>
        List<UserConfig> GetUserConfigInAlphabetical(PagedUser p, out int totalRecords);

        List<UserConfig> GetUserConfigPaged(PagedUser p, out int totalRecords);

        List<User> GetUserInAlphabetical(PagedUser p, out int totalRecords);

        List<User> GetUserPaged(PagedUser p, out int totalRecords);

        User GetUser(string account);

        UserConfig GetUserConfig(string account);

        /// <summary>
        /// 读取Blog用户
        /// </summary>
        UserConfig GetUserConfigByBlogID(int blogID);

        int UpdateUser(User u);

        int UpdateUserConfig(UserConfig uc);

        List<UserList> GetUserListByAccount(string account);

        int CreateUserList(UserList ul);

        int UpdateUserList(UserList ul);

        int DelUserList(int ID);

        int CreateUserLink(UserLink ul);

        int UpdateUserLink(UserLink ul);

        void DelUserLinks(List<int> IDs);

        List<UserLink> GetUserLinks(string account);

        #endregion

        #region 文章操作

        List<DayBook> GetPagedPostsByTag(PagedTag p, out int TotalRecords);

        List<DayBook> GetAllPagedFeedBack(PagedFeedBack p, out int TotalRecords);

        /// <summary>
        /// The lookup takes a blog ID as well as the post ID.
        /// </summary>
        DayBook GetPost(int postID, int blogID);

        /// <summary>
        /// 获取最新N篇文章
        /// </summary>
        List<DayBook> GetNewPosts(int count);

        List<DayBook> Blog_GetAllPostsByMonth(int blogID, int Year, int Month);

        List<DayBook> GetPagedFeedBack(PagedFeedBack p, out int TotalRecords);

        List<DayBook> GetFeedBack(int parentID);

        List<DayBook> GetPagedPost(PagedPost p, out int TotalRecords);

        List<DayBook> FindPosts(String sql);

        List<TagItem> GetTagTop(int blogID, int count);

        int CreateLink(Spaces.Blog.Link l);

        int CreatePost(DayBook blog);

        int UpdatePost(DayBook blog);

        #endregion
        #region BBS操作

        /// <summary>
        /// 获取已发布的贴子
        /// </summary>
        List<Topic> Bbs_GetPostPaged(BbsPostPaged p, out int TotalRecords);

        List<PostItem> Bbs_GetPostViewPaged(BbsPostPaged p, out int TotalRecords);

        UserForumConfig Bbs_GetUserForumConfig(string account);

        void Bbs_UpdateUserForumConfig(UserForumConfig ufc);

        List<Forum> Bbs_GetForums(int parentID);

        /// <summary>
        /// The isReply flag decides how id is read, matching the separate Bbs_DelTopic and
        /// Bbs_DelReply calls.
        /// </summary>
        PostItem bbs_GetPostItem(int id, bool isReply);

        void Bbs_AddReply(PostItem p);

        int Bbs_CreateTopic(Topic t);

        void Bbs_DelTopic(int id);

        void Bbs_DelReply(int id);

        /// <summary>
        /// The new status is passed as a BbsPostStatus value, not a raw number.
        /// </summary>
        void Bbs_SetTopicStatus(int topicID, BbsPostStatus s);

        void Bbs_AddManage(int forumID, string account);
        #endregion
    }
    #endregion
}
