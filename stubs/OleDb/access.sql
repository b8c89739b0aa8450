-- Stand-in for the Access (Jet) engine: the SQLite schema of the tables and views the Access
-- provider uses, with the seed rows a new site needs. OleDbConnection runs it to create the
-- database file. Ids are INTEGER PRIMARY KEY and counts INT (read as Int32), flags BIT (bool),
-- CategoryType TINYINT (byte, as Jet's Byte), dates DATETIME.

CREATE TABLE User_Group (GroupID INTEGER PRIMARY KEY, GroupName VARCHAR(50) NOT NULL,
  TotalSize INT NOT NULL DEFAULT 0, DefaultGroup BIT NOT NULL DEFAULT 0);

CREATE TABLE Users (UserID INTEGER PRIMARY KEY, Account VARCHAR(50) NOT NULL UNIQUE,
  Email VARCHAR(50), Password VARCHAR(50), NickName VARCHAR(20), Gender INT NOT NULL DEFAULT 0,
  City VARCHAR(50), Address VARCHAR(255), IDNumber VARCHAR(20), Phone VARCHAR(50), Birthday DATETIME,
  Question VARCHAR(255), Answer VARCHAR(255), Active INT NOT NULL DEFAULT 1, RegIP VARCHAR(50),
  LastIP VARCHAR(50), DateLastLogin DATETIME, Created DATETIME);

CREATE TABLE User_UserConfig (Account VARCHAR(50) PRIMARY KEY, GroupID INT NOT NULL,
  GuestLimits VARCHAR(20) NOT NULL DEFAULT 'LR', Encoding INT NOT NULL DEFAULT 936,
  Active INT NOT NULL DEFAULT 1, Server VARCHAR(255), Title VARCHAR(255), Theme VARCHAR(50),
  Language VARCHAR(50), EnableBlog BIT NOT NULL DEFAULT 1, EnableDisk BIT NOT NULL DEFAULT 1,
  PictureID INT NOT NULL DEFAULT 0, AvatarImage VARCHAR(255), Description TEXT, Layout BLOB,
  Created DATETIME NOT NULL DEFAULT (datetime('now', 'localtime')));

CREATE TABLE Blog_Config (BlogID INTEGER PRIMARY KEY, Account VARCHAR(50) NOT NULL UNIQUE,
  ShowPostCount INT NOT NULL DEFAULT 10, ShowCommentCount INT NOT NULL DEFAULT 10);

CREATE TABLE SelroRel_Domain (DomainID INTEGER PRIMARY KEY, Account VARCHAR(50) NOT NULL,
  Title VARCHAR(255), Advertise VARCHAR(255), RedirectURL VARCHAR(255), Type INT NOT NULL DEFAULT 1);

CREATE TABLE Blog_Content (ID INTEGER PRIMARY KEY, BlogID INT NOT NULL, Author VARCHAR(255),
  PostType INT NOT NULL, EnableComment BIT NOT NULL DEFAULT 1, Hiding BIT NOT NULL DEFAULT 0,
  Price INT NOT NULL DEFAULT 0, Title VARCHAR(255), Text TEXT, TitleUrl VARCHAR(255),
  SourceName VARCHAR(255), ParentID INT NOT NULL DEFAULT 0, Tags VARCHAR(255),
  FeedBackCount INT NOT NULL DEFAULT 0, WebCount INT NOT NULL DEFAULT 0, AggCount INT NOT NULL DEFAULT 0,
  WebLastUpdated DATETIME, DateAdded DATETIME NOT NULL, DateUpdated DATETIME NOT NULL);

CREATE TABLE blog_Categories (CategoryID INTEGER PRIMARY KEY, BlogID INT NOT NULL, Title VARCHAR(255) NOT NULL,
  Active BIT NOT NULL DEFAULT 1, CategoryType TINYINT NOT NULL DEFAULT 1, Description VARCHAR(255),
  ParentID INT, UpdateTime DATETIME);

CREATE TABLE blog_Links (LinkID INTEGER PRIMARY KEY, CategoryID INT NOT NULL, BlogID INT NOT NULL,
  PostID INT NOT NULL, NewWindow BIT NOT NULL DEFAULT 0, Active BIT NOT NULL DEFAULT 1,
  Updated DATETIME NOT NULL DEFAULT (datetime('now', 'localtime')));

CREATE TABLE tbl_Tags (TagID INTEGER PRIMARY KEY, TagName VARCHAR(50) NOT NULL UNIQUE);

CREATE TABLE tbl_PostToTag (PostID INT NOT NULL, TagID INT NOT NULL, PRIMARY KEY (PostID, TagID));

CREATE TABLE SelroRel_Directory (DirectoryID INTEGER PRIMARY KEY, Account VARCHAR(50) NOT NULL,
  Directory VARCHAR(255) NOT NULL, ParentID INT NOT NULL DEFAULT 0, Attribute INT NOT NULL DEFAULT 1,
  Password VARCHAR(50), Description VARCHAR(1000) NOT NULL DEFAULT '', Limits VARCHAR(255),
  Created DATETIME NOT NULL, Updated DATETIME NOT NULL);

CREATE TABLE SelroRel_Resource (FileID INTEGER PRIMARY KEY, DirectoryID INT NOT NULL,
  Attribute INT NOT NULL DEFAULT 1, SourceName VARCHAR(255) NOT NULL, Name VARCHAR(255) NOT NULL,
  Description TEXT, FileSize INT NOT NULL DEFAULT 0, Hits INT NOT NULL DEFAULT 0, Price INT NOT NULL DEFAULT 0,
  Created DATETIME NOT NULL, Updated DATETIME NOT NULL);

CREATE TABLE SelroRel_FileKey (FileKey VARCHAR(50) PRIMARY KEY, Account VARCHAR(50) NOT NULL,
  FileID INT NOT NULL, DownCount INT NOT NULL, EndTime DATETIME NOT NULL, AddTime DATETIME NOT NULL);

CREATE TABLE User_List (ID INTEGER PRIMARY KEY, Account VARCHAR(50) NOT NULL, ListType INT NOT NULL DEFAULT 0,
  Title VARCHAR(255), Parameter VARCHAR(255), SourceUrl VARCHAR(255), Description VARCHAR(255));

CREATE TABLE User_Links (LinkID INTEGER PRIMARY KEY, Account VARCHAR(50) NOT NULL, LinkName VARCHAR(255),
  UrlAddress VARCHAR(255), NewWindow BIT NOT NULL DEFAULT 0, LinkType INT NOT NULL DEFAULT 1);

CREATE TABLE bbs_Forums (ID INTEGER PRIMARY KEY, ParentID INT NOT NULL DEFAULT 0, Name VARCHAR(255) NOT NULL,
  Description VARCHAR(255) NOT NULL DEFAULT '', Theme VARCHAR(50) NOT NULL DEFAULT 'default',
  SortOrder INT NOT NULL DEFAULT 0, Hidden BIT NOT NULL DEFAULT 0, IsPublic BIT NOT NULL DEFAULT 1,
  Locked BIT NOT NULL DEFAULT 0, NumTopics INT NOT NULL DEFAULT 0, NumPosts INT NOT NULL DEFAULT 0,
  LastTopicID INT NOT NULL DEFAULT 0, LastAccount VARCHAR(50), LastPosted DATETIME, Manager VARCHAR(255));

CREATE TABLE bbs_Rank (RankID INTEGER PRIMARY KEY, RankName VARCHAR(50) NOT NULL, RankImage VARCHAR(255) NOT NULL DEFAULT '');

CREATE TABLE bbs_UserConfig (Account VARCHAR(50) PRIMARY KEY, RankID INT NOT NULL DEFAULT 1,
  Signature VARCHAR(255) NOT NULL DEFAULT '', Theme VARCHAR(50) NOT NULL DEFAULT 'default',
  NumTopics INT NOT NULL DEFAULT 0, NumReply INT NOT NULL DEFAULT 0, Approved BIT NOT NULL DEFAULT 1,
  Created DATETIME NOT NULL DEFAULT (datetime('now', 'localtime')));

CREATE TABLE bbs_Topic (ID INTEGER PRIMARY KEY, ForumID INT NOT NULL, PersonalForumID INT NOT NULL DEFAULT 0,
  Account VARCHAR(50) NOT NULL, Subject VARCHAR(255) NOT NULL, Content TEXT NOT NULL, Type INT NOT NULL DEFAULT 0,
  Status INT NOT NULL DEFAULT 6, ReadCount INT NOT NULL DEFAULT 0, ReplyCount INT NOT NULL DEFAULT 0,
  PublishDate DATETIME NOT NULL, LastReplyAccount VARCHAR(50) NOT NULL DEFAULT '', LastReplyDate DATETIME NOT NULL);

CREATE TABLE bbs_Reply (ID INTEGER PRIMARY KEY, TopicID INT NOT NULL, Account VARCHAR(50) NOT NULL,
  Subject VARCHAR(255) NOT NULL DEFAULT '', Content TEXT NOT NULL, ReplyDate DATETIME NOT NULL);

-- A post with its blog's account.
CREATE VIEW view_Content AS
  SELECT c.*, bc.Account FROM Blog_Content c INNER JOIN Blog_Config bc ON bc.BlogID = c.BlogID;

-- A forum profile as DataHelp.LoadUserForumConfig reads it.
CREATE VIEW view_ForumUser AS
  SELECT f.*, u.NickName, ifnull(uc.AvatarImage, '') AS AvatarImage, r.RankName, r.RankImage, u.Created AS UserCreated
  FROM ((bbs_UserConfig f INNER JOIN Users u ON u.Account = f.Account) INNER JOIN bbs_Rank r ON r.RankID = f.RankID)
  LEFT JOIN User_UserConfig uc ON uc.Account = f.Account;

-- Topics (IsReply 0) and replies with their author's forum profile, as DataHelp.LoadPostItem reads them.
CREATE VIEW view_PostItem AS
  SELECT p.*, u.NickName, u.AvatarImage, u.NumTopics + u.NumReply AS PostCount, u.RankName, u.RankImage,
         u.UserCreated AS Created, u.Signature
  FROM (SELECT ID, ID AS TopicID, 0 AS IsReply, Account, Subject, Content, PublishDate, ReplyCount FROM bbs_Topic
        UNION ALL
        SELECT ID, TopicID, 1, Account, Subject, Content, ReplyDate, 0 FROM bbs_Reply) p
  LEFT JOIN view_ForumUser u ON u.Account = p.Account;

INSERT INTO User_Group (GroupID, GroupName, DefaultGroup) VALUES (1, '普通会员', 1);
INSERT INTO bbs_Rank (RankID, RankName) VALUES (1, '新手上路');
INSERT INTO bbs_Forums (ID, ParentID, Name, Description, SortOrder) VALUES (1, 0, '综合', '综合讨论区', 1);
INSERT INTO bbs_Forums (ID, ParentID, Name, Description, SortOrder) VALUES (2, 1, '灌水', '随便聊聊', 1);
