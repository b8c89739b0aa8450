/*
 * Serializable record for one blog entry: its owner and blog, its text and links, comment and
 * visibility flags, dates, counters and tags. Both constructors create an empty tag list, and one
 * of them also sets the post type. Two values are derived rather than stored: HasTitleUrl compares
 * TitleUrl with Link, and ViewCount adds the two counters.
 */
using System;
using System.Collections.Generic;

namespace Spaces
{
    /// <summary>
    /// NetBlog的数据结构
    /// </summary>
    [Serializable()]
    public class DayBook
    {
        /// <summary>
        /// Sets the post type up front; without it, PostType keeps the enum's default value.
        /// </summary>
        public DayBook(PostType _Type)
        {
            postType = _Type;
            tags = new List<string>();
        }

        /// <summary>
        /// Also creates the tag list, so Tags is non-null whichever constructor is used.
        /// </summary>
        public DayBook()
        {
            tags = new List<string>();
        }
        private int id;
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        private string account;
        public string Account
        {
            get { return account; }
            set { account = value; }
        }

        private PostType postType;
        public PostType PostType
        {
            get { return postType; }
            set { postType = value; }
        }

        //区别不同的博客
        private int blogID;
        public int BlogID
        {
            get { return blogID; }
            set { blogID = value; }
        }


        /// <summary>
        /// 文章作者
        /// </summary>
        private string author;
        public string Author
        {
            get { return author; }
            set { author = value; }
        }

        /// <summary>
        /// 文章标题
        /// </summary>
        private string title;
        public string Title
        {
            get { return title; }
            set { title = value; }
        }


        private string text;
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        private string titleUrl;
        public string TitleUrl
        {
            get { return titleUrl; }
            set { titleUrl = value; }
        }


        /// <summary>
        /// Plain number; nothing here checks that it names an existing entry.
        /// </summary>
        private int parentID;
        public int ParentID
        {
            get { return parentID; }
            set { parentID = value; }
        }


        private int feedBackCount;
        public int FeedBackCount
        {
            get { return feedBackCount; }
            set { feedBackCount = value; }
        }

        /// <summary>
        /// Starts as true, so a new entry allows comments until this is set to false.
        /// </summary>
        private bool enableComment = true;
        public bool EnableComment
        {
            get { return enableComment; }
            set { enableComment = value; }
        }

        private bool hiding;
        public bool Hiding
        {
            get { return hiding; }
            set { hiding = value; }
        }

        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        private int price;
        public int Price
        {
            get { return price; }
            set { price = value; }
        }

        /// <summary>
        /// 最后更新的时间
        /// </summary>
        private DateTime dateUpdated;
        public DateTime DateUpdated
        {
            get { return dateUpdated; }
            set { dateUpdated = value; }
        }


        /// <summary>
        /// 发表的时间
        /// </summary>
        private DateTime dateAdded;
        public DateTime DateAdded
        {
            get { return dateAdded; }
            set { dateAdded = value; }
        }

        /// <summary>
        /// 链接
        /// </summary>
        private string link;
        public string Link
        {
            get { return link; }
            set { link = value; }
        }

        /// <summary>
        /// True only when TitleUrl is set and differs from Link. For example, TitleUrl "a" with
        /// Link null gives true, and TitleUrl equal to Link gives false. String != compares values,
        /// not references.
        /// </summary>
        public bool HasTitleUrl
        {
            get { return TitleUrl != null && TitleUrl != Link; }
        }

        private int _webCount;
        public int WebCount
        {
            get { return _webCount; }
            set { _webCount = value; }
        }

        private int _aggCount;
        public int AggCount
        {
            get { return _aggCount; }
            set { _aggCount = value; }
        }

        /// <summary>
        /// Computed each time rather than stored. For example, WebCount 12 and AggCount 3 give 15.
        /// </summary>
        public int ViewCount
        {
            get { return WebCount + AggCount; }
        }

        /// <summary>
        /// 只用于不在数据库中的日志
        /// </summary>
        private string sourceName;
        public string SourceName
        {
            get { return sourceName; }
            set { sourceName = value; }
        }

        /// <summary>
        /// 标记
        /// </summary>
        private List<string> tags;
        /// <summary>
        /// The setter can replace the list, including with null, which undoes the non-null list the
        /// constructors create.
        /// </summary>
        public List<string> Tags
        {
            get { return tags; }
            set { tags = value; }
        }
    }
}
