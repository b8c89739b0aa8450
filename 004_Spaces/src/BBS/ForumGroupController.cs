/*
 * Plain data holders for a discussion board: forum groups that hold forums, forums that can nest
 * child forums and carry last-post counters, a paging request struct, and topics. Every property
 * just reads and writes its backing field, with no checks. The only logic is in the constructors,
 * which create empty Forums lists so callers can add children without a null check. Nothing in
 * these types fills, links or counts them: ParentID, ForumID and the totals are plain numbers that
 * the code setting them must keep consistent.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;


namespace Spaces.BBS
{
    /// <summary>
    /// Top-level grouping of forums. Forums has only a getter, so callers change the list's
    /// contents but cannot swap the list itself.
    /// </summary>
    public class ForumGroup
    {
        private int id;
        public int ID
        {
            get { return id; }
            set { id = value; }
        }


        private int sortOrder;
        public int SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string description;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        private List<Forum> forums;
        public List<Forum> Forums
        {
            get
            {
                return forums;
            }
        }

        /// <summary>
        /// Creating the list here is what keeps Forums non-null for every new group.
        /// </summary>
        public ForumGroup()
        {
            forums = new List<Forum>();
        }
    }


    /// <summary>
    /// A board forum. Nesting is held two ways, the Forums child list and the ParentID number, and
    /// this class does not keep the two in agreement.
    /// </summary>
    public class Forum
    {
        private int id;
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        private int parentID;
        public int ParentID
        {
            get { return parentID; }
            set { parentID = value; }
        }

        private int sortOrder;
        public int SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; }
        }

        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string theme;

        public string Theme
        {
            get { return theme; }
            set { theme = value; }
        }

        private string description;

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        private bool locked;

        public bool Locked
        {
            get { return locked; }
            set { locked = value; }
        }

        private bool hidden;
        public bool Hidden
        {
            get { return hidden; }
            set { hidden = value; }
        }

        private bool isPublic;

        public bool IsPublic
        {
            get { return isPublic; }
            set { isPublic = value; }
        }

        /// <summary>
        /// Stays at DateTime.MinValue, the default for DateTime, until something assigns it.
        /// </summary>
        private DateTime lastPosted;
        public DateTime LastPosted
        {
            get { return lastPosted; }
            set { lastPosted = value; }
        }

        private string lastAccount;
        public string LastAccount
        {
            get { return lastAccount; }
            set { lastAccount = value; }
        }
        
        private string lastNickName;
        public string LastNickName
        {
            get { return lastNickName; }
            set { lastNickName = value; }
        }


        private string manager;
        public string Manager
        {
            get { return manager; }
            set { manager = value; }
        }

        /// <summary>
        /// 最后发表的话题
        /// </summary>
        private int lastTopicID;
        /// <summary>
        /// Defaults to 0 until a topic is recorded; nothing here checks that the ID exists.
        /// </summary>
        public int LastTopicID
        {
            get { return lastTopicID; }
            set { lastTopicID = value; }
        }

        /// <summary>
        /// 本论坛帖子话题总量
        /// </summary>
        private int numTopics;
        /// <summary>
        /// Stored as set, not summed from child forums in Forums.
        /// </summary>
        public int NumTopics
        {
            get { return numTopics; }
            set { numTopics = value; }
        }

        /// <summary>
        /// 本论坛帖子回复总量
        /// </summary>
        private int numPosts;
        public int NumPosts
        {
            get { return numPosts; }
            set { numPosts = value; }
        }


        /// <summary>
        /// Child forums. Depth is not limited by this class, and counts on a parent do not include
        /// its children unless the caller adds them.
        /// </summary>
        private List<Forum> forums;
        public List<Forum> Forums
        {
            get
            {
                return forums;
            }
        }

        /// <summary>
        /// Like ForumGroup, the constructor makes the child list so Forums is never null on a new
        /// instance.
        /// </summary>
        public Forum()
        {
            forums = new List<Forum>();
        }
    }


    /// <summary>
    /// Mutable value type for one page request. default(BbsPostPaged) has ForumID, Index and Size
    /// all 0.
    /// </summary>
    public struct BbsPostPaged
    {
        public int Index;
        public int Size;
        public int ForumID;

        /// <summary>
        /// Argument order differs from field order: new BbsPostPaged(5, 2, 20) sets ForumID 5,
        /// Index 2, Size 20.
        /// </summary>
        public BbsPostPaged(int forumID, int index, int size)
        {
            Index = index;
            ForumID = forumID;
            Size = size;
        }
    }

    /// <summary>
    /// One topic with its reply and read counters. PostType and PostStatus hold enum values whose
    /// members are defined elsewhere.
    /// </summary>
    public class Topic
    {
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

        private string nickName;
        public string NickName
        {
            get { return nickName; }
            set { nickName = value; }
        }

        private BbsPostType postType;
        public BbsPostType PostType
        {
            get { return postType; }
            set { postType = value; }
        }

        private string subject;
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        private string content;
        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        private DateTime publishDate;
        public DateTime PublishDate
        {
            get { return publishDate; }
            set { publishDate = value; }
        }

        /// <summary>
        /// ForumID reads and writes the forumID field.
        /// </summary>
        private int forumID;
        public int ForumID
        {
            get { return forumID; }
            set { forumID = value; }
        }

        /// <summary>
        /// Kept apart from ForumID, so a topic carries two forum numbers that are set
        /// independently.
        /// </summary>
        private int personalForumID;
        public int PersonalForumID
        {
            get { return personalForumID; }
            set { personalForumID = value; }
        }

        private BbsPostStatus postStatus;
        public BbsPostStatus PostStatus
        {
            get { return postStatus; }
            set { postStatus = value; }
        }

        /// <summary>
        /// ReplyCount and ReadCount are stored values; this class never increments them.
        /// </summary>
        private int replyCount;
        public int ReplyCount
        {
            get { return replyCount; }
            set { replyCount = value; }
        }

        private int readCount;
        public int ReadCount
        {
            get { return readCount; }
            set { readCount = value; }
        }

        /// <summary>
        /// LastReplyUser and LastReplyAccount are separate strings that are assigned independently.
        /// </summary>
        private string lastReplyUser;
        public string LastReplyUser
        {
            get { return lastReplyUser; }
            set { lastReplyUser = value; }
        }

        private string lastReplyAccount;
        public string LastReplyAccount
        {
            get { return lastReplyAccount; }
            set { lastReplyAccount = value; }
        }

        /// <summary>
        /// DateTime.MinValue until a reply date is assigned.
        /// </summary>
        private DateTime lastReplyDate;
        public DateTime LastReplyDate
        {
            get { return lastReplyDate; }
            set { lastReplyDate = value; }
        }
    }
}
