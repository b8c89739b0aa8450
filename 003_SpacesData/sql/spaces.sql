-- The MariaDB schema of the MySQL provider (SpacesData): tables, views, every stored procedure
-- it calls, and the seed rows a new site needs. Flags are TINYINT(1) (read as bool), ids and
-- counts INT (read as Int32); counts computed in a query go through to_int().

CREATE TABLE User_Group (
  GroupID INT AUTO_INCREMENT PRIMARY KEY,
  GroupName VARCHAR(50) NOT NULL,
  DefaultGroup TINYINT(1) NOT NULL DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE users (
  Account VARCHAR(50) PRIMARY KEY,
  Email VARCHAR(50) NOT NULL DEFAULT '',
  Password VARCHAR(50) NOT NULL DEFAULT '',
  NickName VARCHAR(20) NOT NULL DEFAULT '',
  Gender INT NOT NULL DEFAULT 0,
  City VARCHAR(50),
  Address VARCHAR(255),
  IDNumber VARCHAR(20),
  Phone VARCHAR(50),
  Birthday DATETIME,
  Question VARCHAR(255),
  Answer VARCHAR(255) NOT NULL DEFAULT '',
  RegIP VARCHAR(50) NOT NULL DEFAULT '',
  LastIP VARCHAR(50) NOT NULL DEFAULT '',
  GoToAddress VARCHAR(255),
  Active INT NOT NULL DEFAULT 1,
  DateLastLogin DATETIME NOT NULL,
  Created DATETIME NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_UserConfig (
  Account VARCHAR(50) PRIMARY KEY,
  GroupID INT NOT NULL,
  GuestLimits VARCHAR(20) NOT NULL DEFAULT 'LR',
  TotalSize INT NOT NULL DEFAULT 0,
  Encoding INT NOT NULL DEFAULT 936,
  Active INT NOT NULL DEFAULT 1,
  Server VARCHAR(1000),
  EnableBlog TINYINT(1) NOT NULL DEFAULT 1,
  EnableDisk TINYINT(1) NOT NULL DEFAULT 1,
  Description TEXT,
  Title VARCHAR(255),
  AvatarImage VARCHAR(255),
  Theme VARCHAR(50),
  Language VARCHAR(50),
  Layout BLOB,
  Created DATETIME NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE blog_Config (
  BlogID INT AUTO_INCREMENT PRIMARY KEY,
  Account VARCHAR(50) NOT NULL UNIQUE,
  ShowPostCount INT NOT NULL DEFAULT 10,
  ShowCommentCount INT NOT NULL DEFAULT 10
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE SelroRel_Directory (
  DirectoryID INT AUTO_INCREMENT PRIMARY KEY,
  Account VARCHAR(50) NOT NULL,
  Directory VARCHAR(255) NOT NULL,
  ParentID INT NOT NULL DEFAULT 0,
  Attribute INT NOT NULL DEFAULT 1,
  Password VARCHAR(50),
  Description VARCHAR(255) NOT NULL DEFAULT '',
  Limits VARCHAR(10),
  Created DATETIME NOT NULL,
  Updated DATETIME NOT NULL,
  KEY (Account)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE SelroRel_File (
  FileID INT AUTO_INCREMENT PRIMARY KEY,
  DirectoryID INT NOT NULL,
  Attribute INT NOT NULL DEFAULT 1,
  SourceName VARCHAR(255) NOT NULL,
  Name VARCHAR(255) NOT NULL,
  Description TEXT,
  FileSize INT NOT NULL DEFAULT 0,
  Hits INT NOT NULL DEFAULT 0,
  Price INT NOT NULL DEFAULT 0,
  Created DATETIME NOT NULL,
  Updated DATETIME NOT NULL,
  KEY (DirectoryID)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE SelroRel_FileKey (
  FileKey VARCHAR(50) PRIMARY KEY,
  Account VARCHAR(255) NOT NULL,
  FileID INT NOT NULL,
  DownCount INT NOT NULL,
  EndTime DATETIME NOT NULL,
  AddTime DATETIME NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE blog_Content (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  BlogID INT NOT NULL,
  Author VARCHAR(255) NOT NULL DEFAULT '',
  Title VARCHAR(255) NOT NULL DEFAULT '',
  Text LONGTEXT,
  TitleUrl VARCHAR(255),
  SourceName VARCHAR(255),
  PostType INT NOT NULL,
  ParentID INT NOT NULL DEFAULT 0,
  FeedBackCount INT NOT NULL DEFAULT 0,
  EnableComment TINYINT(1) NOT NULL DEFAULT 1,
  Hiding TINYINT(1) NOT NULL DEFAULT 0,
  Price INT NOT NULL DEFAULT 0,
  WebCount INT NOT NULL DEFAULT 0,
  AggCount INT NOT NULL DEFAULT 0,
  WebLastUpdated DATETIME,
  Tags VARCHAR(255),
  DateAdded DATETIME NOT NULL,
  DateUpdated DATETIME NOT NULL,
  KEY (BlogID), KEY (ParentID)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE blog_Category (
  CategoryID INT AUTO_INCREMENT PRIMARY KEY,
  BlogID INT NOT NULL,
  Title VARCHAR(255) NOT NULL,
  Active TINYINT(1) NOT NULL DEFAULT 1,
  CategoryType TINYINT UNSIGNED NOT NULL DEFAULT 1,
  ParentID INT,
  Description TEXT
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE blog_Links (
  LinkID INT AUTO_INCREMENT PRIMARY KEY,
  BlogID INT NOT NULL,
  CategoryID INT NOT NULL,
  PostID INT NOT NULL,
  NewWindow TINYINT(1) NOT NULL DEFAULT 0,
  Active TINYINT(1) NOT NULL DEFAULT 1,
  Updated DATETIME NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE tbl_Tags (
  TagID INT AUTO_INCREMENT PRIMARY KEY,
  TagName VARCHAR(50) NOT NULL UNIQUE
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE tbl_entityToTag (
  TagID INT NOT NULL,
  EntityID INT NOT NULL,
  TagType INT NOT NULL,
  PRIMARY KEY (TagID, EntityID, TagType)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE User_List (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Account VARCHAR(50) NOT NULL,
  ListType INT NOT NULL DEFAULT 0,
  Title VARCHAR(255) NOT NULL DEFAULT '',
  Parameter TEXT NOT NULL,
  SourceUrl TEXT NOT NULL,
  Description TEXT
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE User_Link (
  LinkID INT AUTO_INCREMENT PRIMARY KEY,
  Account VARCHAR(100) NOT NULL,
  LinkType INT NOT NULL DEFAULT 1,
  NewWindow TINYINT(1) NOT NULL DEFAULT 0,
  UrlAddress VARCHAR(1000) NOT NULL DEFAULT '',
  LinkName VARCHAR(255) NOT NULL DEFAULT ''
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE bbs_Forums (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  ParentID INT NOT NULL DEFAULT 0,
  Name VARCHAR(255) NOT NULL,
  Description VARCHAR(1000) NOT NULL DEFAULT '',
  Theme VARCHAR(50) NOT NULL DEFAULT 'default',
  SortOrder INT NOT NULL DEFAULT 0,
  Hidden TINYINT(1) NOT NULL DEFAULT 0,
  IsPublic TINYINT(1) NOT NULL DEFAULT 1,
  Locked TINYINT(1) NOT NULL DEFAULT 0,
  NumTopics INT NOT NULL DEFAULT 0,
  NumPosts INT NOT NULL DEFAULT 0,
  LastTopicID INT NOT NULL DEFAULT 0,
  LastAccount VARCHAR(50),
  LastPosted DATETIME,
  Manager VARCHAR(1000)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE bbs_Rank (
  RankID INT PRIMARY KEY,
  RankName VARCHAR(50) NOT NULL,
  RankImage VARCHAR(255) NOT NULL DEFAULT ''
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE bbs_UserConfig (
  Account VARCHAR(50) PRIMARY KEY,
  RankID INT NOT NULL DEFAULT 1,
  Signature VARCHAR(1000) NOT NULL DEFAULT '',
  Theme VARCHAR(50) NOT NULL DEFAULT 'default',
  NumTopics INT NOT NULL DEFAULT 0,
  NumReply INT NOT NULL DEFAULT 0,
  Approved TINYINT(1) NOT NULL DEFAULT 1,
  Created DATETIME NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE bbs_Topic (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  ForumID INT NOT NULL,
  PersonalForumID INT NOT NULL DEFAULT 0,
  Account VARCHAR(50) NOT NULL,
  Subject VARCHAR(255) NOT NULL,
  Content LONGTEXT NOT NULL,
  Type INT NOT NULL DEFAULT 0,
  Status INT NOT NULL DEFAULT 6,
  ReadCount INT NOT NULL DEFAULT 0,
  ReplyCount INT NOT NULL DEFAULT 0,
  PublishDate DATETIME NOT NULL,
  LastReplyAccount VARCHAR(50) NOT NULL DEFAULT '',
  LastReplyDate DATETIME NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE bbs_Reply (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  TopicID INT NOT NULL,
  Account VARCHAR(50) NOT NULL,
  Subject VARCHAR(255) NOT NULL DEFAULT '',
  Content LONGTEXT NOT NULL,
  ReplyDate DATETIME NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE FUNCTION to_int(x BIGINT) RETURNS INT DETERMINISTIC RETURN x;

-- A post with its blog's account and the category it is linked to (one row per category).
CREATE VIEW view_Content AS
  SELECT c.*, bc.Account, l.CategoryID
  FROM blog_Content c INNER JOIN blog_Config bc ON bc.BlogID = c.BlogID
  LEFT JOIN blog_Links l ON l.PostID = c.ID;

-- A member's space settings as DataHelp.LoadUserConfig reads them.
CREATE VIEW view_UserConfig AS
  SELECT uc.*, g.GroupName, bc.BlogID, bc.ShowPostCount, bc.ShowCommentCount,
         IFNULL((SELECT d.DirectoryID FROM SelroRel_Directory d
                 WHERE d.Account = uc.Account AND d.Directory = '/' AND d.ParentID = 0 LIMIT 1), 0) AS RootDirID
  FROM user_UserConfig uc INNER JOIN User_Group g ON g.GroupID = uc.GroupID
  INNER JOIN blog_Config bc ON bc.Account = uc.Account;

-- A file with the folder fields DataHelp.LoadUserFile reads.
CREATE VIEW view_File AS
  SELECT f.*, d.Directory, d.Account, d.Attribute AS FolderAttribute, d.Password, d.Limits
  FROM SelroRel_File f INNER JOIN SelroRel_Directory d ON d.DirectoryID = f.DirectoryID;

-- A forum profile as DataHelp.LoadUserForumConfig reads it.
CREATE VIEW view_ForumUser AS
  SELECT f.*, u.NickName, IFNULL(uc.AvatarImage, '') AS AvatarImage, r.RankName, r.RankImage,
         u.Created AS UserCreated
  FROM bbs_UserConfig f INNER JOIN users u ON u.Account = f.Account
  INNER JOIN bbs_Rank r ON r.RankID = f.RankID
  LEFT JOIN user_UserConfig uc ON uc.Account = f.Account;

-- Topics (IsReply 0) and replies with their author's forum profile, as DataHelp.LoadPostItem reads them.
CREATE VIEW view_PostItem AS
  SELECT p.*, u.NickName, u.AvatarImage, to_int(u.NumTopics + u.NumReply) AS PostCount, u.RankName, u.RankImage,
         u.UserCreated AS Created, u.Signature
  FROM (SELECT t.ID, t.ID AS TopicID, 0 AS IsReply, t.Account, t.Subject, t.Content, t.PublishDate, t.ReplyCount FROM bbs_Topic t
        UNION ALL
        SELECT r.ID, r.TopicID, 1, r.Account, r.Subject, r.Content, r.ReplyDate, 0 FROM bbs_Reply r) p
  LEFT JOIN view_ForumUser u ON u.Account = p.Account;

INSERT INTO User_Group (GroupName, DefaultGroup) VALUES ('普通会员', 1);
INSERT INTO bbs_Rank (RankID, RankName, RankImage) VALUES (1, '新手上路', '');
INSERT INTO bbs_Forums (ID, ParentID, Name, Description, SortOrder) VALUES (1, 0, '综合', '综合讨论区', 1);
INSERT INTO bbs_Forums (ID, ParentID, Name, Description, SortOrder) VALUES (2, 1, '灌水', '随便聊聊', 1);

DELIMITER $$

-- Members
CREATE PROCEDURE User_Create(IN Account VARCHAR(50), IN Email VARCHAR(50), IN Password VARCHAR(50),
  IN NickName VARCHAR(20), IN Gender INT, IN City VARCHAR(50), IN Address VARCHAR(255), IN IDNumber VARCHAR(20),
  IN Birthday DATE, IN Question VARCHAR(255), IN Answer VARCHAR(255), IN RegIP VARCHAR(50), IN GoToAddress VARCHAR(255))
BEGIN
  INSERT INTO users (Account, Email, Password, NickName, Gender, City, Address, IDNumber, Birthday, Question,
    Answer, RegIP, LastIP, GoToAddress, DateLastLogin, Created)
  VALUES (Account, IFNULL(Email, ''), IFNULL(Password, ''), IFNULL(NickName, ''), Gender, City, Address, IDNumber,
    Birthday, Question, IFNULL(Answer, ''), IFNULL(RegIP, ''), IFNULL(RegIP, ''), GoToAddress, NOW(), NOW());
END $$

CREATE PROCEDURE User_Update(IN Account VARCHAR(50), IN Email VARCHAR(50), IN Password VARCHAR(50), IN Gender INT,
  IN NickName VARCHAR(20), IN City VARCHAR(50), IN Phone VARCHAR(50), IN Address VARCHAR(255), IN IDNumber VARCHAR(20),
  IN Birthday DATETIME, IN Question VARCHAR(255), IN Answer VARCHAR(255), IN LastIP VARCHAR(50), IN DateLastLogin DATETIME)
BEGIN
  UPDATE users u SET u.Email = IFNULL(Email, ''), u.Password = IFNULL(Password, ''), u.Gender = Gender,
    u.NickName = IFNULL(NickName, ''), u.City = City, u.Phone = Phone, u.Address = Address, u.IDNumber = IDNumber,
    u.Birthday = Birthday, u.Question = Question, u.Answer = IFNULL(Answer, ''), u.LastIP = IFNULL(LastIP, ''),
    u.DateLastLogin = DateLastLogin
  WHERE u.Account = Account;
END $$

CREATE PROCEDURE User_Get(IN Account VARCHAR(50))
BEGIN
  SELECT * FROM users u WHERE u.Account = Account;
END $$

-- Deletes the member with everything that is theirs.
CREATE PROCEDURE user_delUser(IN Account VARCHAR(50))
BEGIN
  DECLARE bid INT;
  SELECT BlogID INTO bid FROM blog_Config bc WHERE bc.Account = Account;
  DELETE FROM tbl_entityToTag WHERE EntityID IN (SELECT ID FROM blog_Content WHERE BlogID = bid);
  DELETE FROM blog_Links WHERE BlogID = bid;
  DELETE FROM blog_Category WHERE BlogID = bid;
  DELETE FROM blog_Content WHERE BlogID = bid;
  DELETE FROM blog_Config WHERE BlogID = bid;
  DELETE FROM SelroRel_FileKey WHERE FileID IN
    (SELECT f.FileID FROM SelroRel_File f JOIN SelroRel_Directory d ON d.DirectoryID = f.DirectoryID WHERE d.Account = Account);
  DELETE f FROM SelroRel_File f JOIN SelroRel_Directory d ON d.DirectoryID = f.DirectoryID WHERE d.Account = Account;
  DELETE FROM SelroRel_Directory WHERE SelroRel_Directory.Account = Account;
  DELETE FROM User_List WHERE User_List.Account = Account;
  DELETE FROM User_Link WHERE User_Link.Account = Account;
  DELETE FROM bbs_UserConfig WHERE bbs_UserConfig.Account = Account;
  DELETE FROM user_UserConfig WHERE user_UserConfig.Account = Account;
  DELETE FROM users WHERE users.Account = Account;
END $$

-- A group that does not exist puts the member in the default group; the member's blog is made too.
CREATE PROCEDURE User_CreateUserConfig(IN Account VARCHAR(50), IN GroupID INT, IN GuestLimits VARCHAR(20),
  IN Encoding INT, IN Active INT, IN Server VARCHAR(1000), IN EnableBlog TINYINT, IN EnableDisk TINYINT,
  IN Description TEXT, IN Created DATETIME, IN Title VARCHAR(255), IN AvatarImage VARCHAR(255), IN Theme VARCHAR(50),
  IN Language VARCHAR(50), IN Layout BLOB)
BEGIN
  DECLARE gid INT DEFAULT NULL;
  SELECT g.GroupID INTO gid FROM User_Group g WHERE g.GroupID = GroupID;
  IF gid IS NULL THEN
    SELECT g.GroupID INTO gid FROM User_Group g WHERE g.DefaultGroup = 1 LIMIT 1;
  END IF;
  INSERT INTO user_UserConfig (Account, GroupID, GuestLimits, Encoding, Active, Server, EnableBlog, EnableDisk,
    Description, Title, AvatarImage, Theme, Language, Layout, Created)
  VALUES (Account, gid, IFNULL(GuestLimits, 'LR'), Encoding, Active, Server, EnableBlog, EnableDisk, Description,
    Title, AvatarImage, Theme, Language, Layout, IF(Created < '1900-01-02', NOW(), Created));
  INSERT INTO blog_Config (Account) VALUES (Account);
END $$

CREATE PROCEDURE User_UpdateUserConfig(IN Account VARCHAR(50), IN GroupID INT, IN GuestLimits VARCHAR(20),
  IN Encoding INT, IN Server VARCHAR(1000), IN EnableBlog INT, IN EnableDisk INT, IN Description TEXT,
  IN Title VARCHAR(255), IN AvatarImage VARCHAR(255), IN Theme VARCHAR(50), IN Language VARCHAR(50), IN Layout BLOB)
BEGIN
  UPDATE user_UserConfig uc SET uc.GroupID = IF(EXISTS(SELECT 1 FROM User_Group g WHERE g.GroupID = GroupID), GroupID, uc.GroupID),
    uc.GuestLimits = GuestLimits, uc.Encoding = Encoding, uc.Server = Server, uc.EnableBlog = EnableBlog,
    uc.EnableDisk = EnableDisk, uc.Description = Description, uc.Title = Title, uc.AvatarImage = AvatarImage,
    uc.Theme = Theme, uc.Language = Language, uc.Layout = Layout
  WHERE uc.Account = Account;
END $$

CREATE PROCEDURE User_GetConfig(IN Account VARCHAR(50))
BEGIN
  SELECT * FROM view_UserConfig v WHERE v.Account = Account;
END $$

CREATE PROCEDURE SelroRel_GetUserConfigByBlogID(IN BlogID INT)
BEGIN
  SELECT * FROM view_UserConfig v WHERE v.BlogID = BlogID;
END $$

-- Group 0 lists every group.
CREATE PROCEDURE blog_GetUserPaged(IN PageIndex INT, IN PageSize INT, IN GroupID INT, OUT Count INT)
BEGIN
  DECLARE skip INT DEFAULT PageSize * (PageIndex - 1);
  SELECT COUNT(*) INTO Count FROM users u JOIN user_UserConfig uc ON uc.Account = u.Account
    WHERE GroupID = 0 OR uc.GroupID = GroupID;
  SELECT u.* FROM users u JOIN user_UserConfig uc ON uc.Account = u.Account
    WHERE GroupID = 0 OR uc.GroupID = GroupID ORDER BY u.Created DESC, u.Account LIMIT skip, PageSize;
END $$

CREATE PROCEDURE blog_GetUserConfigPaged(IN PageIndex INT, IN PageSize INT, IN GroupID INT, OUT Count INT)
BEGIN
  DECLARE skip INT DEFAULT PageSize * (PageIndex - 1);
  SELECT COUNT(*) INTO Count FROM view_UserConfig v WHERE GroupID = 0 OR v.GroupID = GroupID;
  SELECT * FROM view_UserConfig v WHERE GroupID = 0 OR v.GroupID = GroupID
    ORDER BY v.Created DESC, v.Account LIMIT skip, PageSize;
END $$

-- Members whose account starts with the letter.
CREATE PROCEDURE user_GetUserInAlphabetical(IN PageIndex INT, IN PageSize INT, IN Letter VARCHAR(1), OUT Count INT)
BEGIN
  DECLARE skip INT DEFAULT PageSize * (PageIndex - 1);
  SELECT COUNT(*) INTO Count FROM users u WHERE u.Account LIKE CONCAT(Letter, '%');
  SELECT * FROM users u WHERE u.Account LIKE CONCAT(Letter, '%') ORDER BY u.Account LIMIT skip, PageSize;
END $$

CREATE PROCEDURE user_GetUserConfigInAlphabetical(IN PageIndex INT, IN PageSize INT, IN Letter VARCHAR(1), OUT Count INT)
BEGIN
  DECLARE skip INT DEFAULT PageSize * (PageIndex - 1);
  SELECT COUNT(*) INTO Count FROM view_UserConfig v WHERE v.Account LIKE CONCAT(Letter, '%');
  SELECT * FROM view_UserConfig v WHERE v.Account LIKE CONCAT(Letter, '%') ORDER BY v.Account LIMIT skip, PageSize;
END $$

CREATE PROCEDURE blog_GetSiteStatus()
BEGIN
  SELECT to_int((SELECT COUNT(*) FROM users)) AS UserCount,
    to_int((SELECT COUNT(*) FROM blog_Content WHERE PostType IN (1, 2))) AS PostCount,
    to_int((SELECT COUNT(*) FROM blog_Content WHERE PostType = 8)) AS CommentCount,
    to_int((SELECT IFNULL(SUM(WebCount + AggCount), 0) FROM blog_Content)) AS PostHitCount,
    to_int((SELECT COUNT(*) FROM blog_Category)) AS BlogCategoryCount,
    to_int((SELECT COUNT(*) FROM blog_Links)) AS LinkCount,
    to_int((SELECT COUNT(*) FROM tbl_Tags)) AS TagCount,
    to_int((SELECT COUNT(*) FROM tbl_entityToTag)) AS TagRefCount,
    to_int((SELECT COUNT(*) FROM SelroRel_Directory)) AS DirectoryCount,
    to_int((SELECT COUNT(*) FROM SelroRel_File)) AS FileCount,
    (SELECT IFNULL(SUM(FileSize), 0) FROM SelroRel_File) AS FileSize,
    to_int((SELECT COUNT(*) FROM SelroRel_FileKey)) AS FileKeyCount,
    to_int((SELECT COUNT(*) FROM User_List)) AS ListCount;
END $$

-- Lists and links
CREATE PROCEDURE User_CreateList(OUT ID INT, IN Account VARCHAR(50), IN ListType INT, IN Title VARCHAR(255),
  IN Parameter TEXT, IN SourceUrl TEXT, IN Description TEXT)
BEGIN
  INSERT INTO User_List (Account, ListType, Title, Parameter, SourceUrl, Description)
  VALUES (Account, ListType, IFNULL(Title, ''), IFNULL(Parameter, ''), IFNULL(SourceUrl, ''), Description);
  SET ID = LAST_INSERT_ID();
  SELECT ID;
END $$

CREATE PROCEDURE User_UpdateList(IN ID INT, IN Account VARCHAR(50), IN ListType INT, IN Title VARCHAR(255),
  IN Parameter TEXT, IN SourceUrl TEXT, IN Description TEXT)
BEGIN
  UPDATE User_List l SET l.Account = Account, l.ListType = ListType, l.Title = IFNULL(Title, ''),
    l.Parameter = IFNULL(Parameter, ''), l.SourceUrl = IFNULL(SourceUrl, ''), l.Description = Description
  WHERE l.ID = ID;
END $$

CREATE PROCEDURE User_delList(IN ID INT)
BEGIN
  DELETE FROM User_List WHERE User_List.ID = ID;
END $$

CREATE PROCEDURE User_GetListByAccount(IN Account VARCHAR(50))
BEGIN
  SELECT * FROM User_List l WHERE l.Account = Account ORDER BY l.ID;
END $$

CREATE PROCEDURE User_CreateLink(IN Account VARCHAR(50), IN UrlAddress VARCHAR(1000), IN NewWindow TINYINT,
  IN LinkType INT, IN LinkName VARCHAR(255))
BEGIN
  INSERT INTO User_Link (Account, UrlAddress, NewWindow, LinkType, LinkName)
  VALUES (Account, IFNULL(UrlAddress, ''), NewWindow, LinkType, IFNULL(LinkName, ''));
END $$

CREATE PROCEDURE User_UpdateLink(IN LinkID INT, IN Account VARCHAR(100), IN UrlAddress VARCHAR(1000),
  IN NewWindow TINYINT, IN LinkType INT, IN LinkName VARCHAR(255))
BEGIN
  UPDATE User_Link l SET l.Account = Account, l.UrlAddress = IFNULL(UrlAddress, ''), l.NewWindow = NewWindow,
    l.LinkType = LinkType, l.LinkName = IFNULL(LinkName, '')
  WHERE l.LinkID = LinkID;
END $$

CREATE PROCEDURE User_DelLink(IN LinkID INT)
BEGIN
  DELETE FROM User_Link WHERE User_Link.LinkID = LinkID;
END $$

CREATE PROCEDURE User_GetLink(IN Account VARCHAR(100))
BEGIN
  SELECT * FROM User_Link l WHERE l.Account = Account ORDER BY l.LinkID;
END $$

-- Web disk: a folder made with ParentID 0 other than "/" goes under the member's root.
CREATE PROCEDURE SelroRel_CreateDirectory(IN Account VARCHAR(50), IN Directory VARCHAR(255), IN ParentID INT,
  IN Attribute INT, IN Password VARCHAR(50), IN Description VARCHAR(255), IN limits VARCHAR(10))
BEGIN
  DECLARE pid INT DEFAULT ParentID;
  IF pid = 0 AND Directory <> '/' THEN
    SELECT d.DirectoryID INTO pid FROM SelroRel_Directory d
      WHERE d.Account = Account AND d.Directory = '/' AND d.ParentID = 0 LIMIT 1;
  END IF;
  INSERT INTO SelroRel_Directory (Account, Directory, ParentID, Attribute, Password, Description, Limits, Created, Updated)
  VALUES (Account, Directory, IFNULL(pid, 0), Attribute, Password, IFNULL(Description, ''), limits, NOW(), NOW());
END $$

CREATE PROCEDURE SelroRel_UpdateDirectory(IN Account VARCHAR(50), IN Directory VARCHAR(255), IN DirectoryID INT,
  IN ParentID INT, IN Attribute INT, IN Password VARCHAR(255), IN Description TEXT, IN limits VARCHAR(10))
BEGIN
  DECLARE old VARCHAR(255);
  SELECT d.Directory INTO old FROM SelroRel_Directory d WHERE d.DirectoryID = DirectoryID;
  -- A renamed folder's subfolders take the new name in their paths.
  UPDATE SelroRel_Directory d SET d.Directory = CONCAT(Directory, SUBSTRING(d.Directory, CHAR_LENGTH(old) + 1))
  WHERE d.Account = Account AND LEFT(d.Directory, CHAR_LENGTH(old) + 1) = CONCAT(old, '/');
  UPDATE SelroRel_Directory d SET d.Account = Account, d.Directory = Directory, d.ParentID = ParentID,
    d.Attribute = Attribute, d.Password = Password, d.Description = IFNULL(Description, ''), d.Limits = limits,
    d.Updated = NOW()
  WHERE d.DirectoryID = DirectoryID;
END $$

-- Directory 0 asks for the member's root folder.
CREATE PROCEDURE SelroRel_GetDirectory(IN DirectoryID INT, IN Account VARCHAR(50))
BEGIN
  IF DirectoryID > 0 THEN
    SELECT * FROM SelroRel_Directory d WHERE d.DirectoryID = DirectoryID;
  ELSE
    SELECT * FROM SelroRel_Directory d WHERE d.Account = Account AND d.Directory = '/' AND d.ParentID = 0 LIMIT 1;
  END IF;
END $$

CREATE PROCEDURE SelroRel_GetDirectorys(IN Account VARCHAR(255), IN DirectoryID INT)
BEGIN
  SELECT * FROM SelroRel_Directory d WHERE d.Account = Account AND d.ParentID = DirectoryID ORDER BY d.DirectoryID;
END $$

-- Deletes the folder with its subfolders and their files.
CREATE PROCEDURE SelroRel_DelDirectory(IN DirectoryID INT)
BEGIN
  CREATE TEMPORARY TABLE IF NOT EXISTS del_dirs (ID INT PRIMARY KEY);
  DELETE FROM del_dirs;
  INSERT INTO del_dirs VALUES (DirectoryID);
  REPEAT
    INSERT IGNORE INTO del_dirs SELECT d.DirectoryID FROM SelroRel_Directory d
      WHERE d.ParentID IN (SELECT ID FROM (SELECT ID FROM del_dirs) x);
  UNTIL ROW_COUNT() = 0 END REPEAT;
  DELETE FROM SelroRel_File WHERE SelroRel_File.DirectoryID IN (SELECT ID FROM del_dirs);
  DELETE FROM SelroRel_Directory WHERE SelroRel_Directory.DirectoryID IN (SELECT ID FROM del_dirs);
  DROP TEMPORARY TABLE del_dirs;
END $$

-- Three result sets: the folder, its subfolders, its files.
CREATE PROCEDURE SelroRel_GetUserDisk(IN DirectoryID INT)
BEGIN
  SELECT * FROM SelroRel_Directory d WHERE d.DirectoryID = DirectoryID;
  SELECT * FROM SelroRel_Directory d WHERE d.ParentID = DirectoryID ORDER BY d.DirectoryID;
  SELECT * FROM view_File f WHERE f.DirectoryID = DirectoryID ORDER BY f.FileID;
END $$

CREATE PROCEDURE SelroRel_GetUserDiskByName(IN ParentID INT, IN Directory VARCHAR(255))
BEGIN
  DECLARE did INT DEFAULT 0;
  SELECT d.DirectoryID INTO did FROM SelroRel_Directory d WHERE d.ParentID = ParentID AND d.Directory = Directory LIMIT 1;
  CALL SelroRel_GetUserDisk(did);
END $$

CREATE PROCEDURE SelroRel_GetDefaultRes(IN ParentID INT, IN Directory VARCHAR(255), IN Count INT)
BEGIN
  SELECT f.* FROM view_File f JOIN SelroRel_Directory d ON d.DirectoryID = f.DirectoryID
  WHERE d.ParentID = ParentID AND d.Directory = Directory ORDER BY f.FileID DESC LIMIT Count;
END $$

CREATE PROCEDURE SelroRel_CreateFile(OUT FileID INT, IN DirectoryID INT, IN Attribute INT, IN SourceName VARCHAR(255),
  IN Name VARCHAR(255), IN Description TEXT, IN FileSize INT, IN Hits INT, IN Price INT)
BEGIN
  INSERT INTO SelroRel_File (DirectoryID, Attribute, SourceName, Name, Description, FileSize, Hits, Price, Created, Updated)
  VALUES (DirectoryID, Attribute, SourceName, Name, Description, FileSize, Hits, Price, NOW(), NOW());
  SET FileID = LAST_INSERT_ID();
  SELECT FileID;
END $$

CREATE PROCEDURE SelroRel_UPDATEFile(IN FileID INT, IN DirectoryID INT, IN Attribute INT, IN SourceName VARCHAR(255),
  IN Name VARCHAR(255), IN Description TEXT, IN FileSize INT, IN Hits INT, IN Price INT, IN Created DATETIME, IN Updated DATETIME)
BEGIN
  UPDATE SelroRel_File f SET f.DirectoryID = DirectoryID, f.Attribute = Attribute, f.SourceName = SourceName,
    f.Name = Name, f.Description = Description, f.FileSize = FileSize, f.Hits = Hits, f.Price = Price,
    f.Created = Created, f.Updated = Updated
  WHERE f.FileID = FileID;
END $$

CREATE PROCEDURE SelroRel_DelFile(IN FileID INT)
BEGIN
  DELETE FROM SelroRel_FileKey WHERE SelroRel_FileKey.FileID = FileID;
  DELETE FROM SelroRel_File WHERE SelroRel_File.FileID = FileID;
END $$

CREATE PROCEDURE SelroRel_GetFile(IN FileID INT)
BEGIN
  SELECT * FROM view_File f WHERE f.FileID = FileID;
END $$

CREATE PROCEDURE SelroRel_GetFiles(IN DirectoryID INT)
BEGIN
  SELECT * FROM view_File f WHERE f.DirectoryID = DirectoryID ORDER BY f.FileID;
END $$

-- Download keys
CREATE PROCEDURE SelroRel_AddFileKey(IN FileKey VARCHAR(50), IN Account VARCHAR(255), IN FileID INT,
  IN DownCount INT, IN EndTime DATETIME)
BEGIN
  INSERT INTO SelroRel_FileKey (FileKey, Account, FileID, DownCount, EndTime, AddTime)
  VALUES (FileKey, Account, FileID, DownCount, EndTime, NOW());
END $$

-- The member's key for the file that can still be used.
CREATE PROCEDURE SelroRel_FileKeyExists(IN Account VARCHAR(50), IN FileID INT)
BEGIN
  SELECT k.FileKey FROM SelroRel_FileKey k
  WHERE k.Account = Account AND k.FileID = FileID AND k.EndTime > NOW() AND k.DownCount > 0
  ORDER BY k.AddTime DESC LIMIT 1;
END $$

-- Redeems a key: the file's path parts while the key is in time and has downloads left, one
-- download used; no row otherwise.
CREATE PROCEDURE SelroRel_GetFilePath(IN FileKey VARCHAR(50))
BEGIN
  UPDATE SelroRel_FileKey k SET k.DownCount = k.DownCount - 1
  WHERE k.FileKey = FileKey AND k.EndTime > NOW() AND k.DownCount > 0;
  IF ROW_COUNT() > 0 THEN
    SELECT f.FileID, f.Account, f.Directory, f.SourceName, f.Name
    FROM SelroRel_FileKey k JOIN view_File f ON f.FileID = k.FileID WHERE k.FileKey = FileKey;
  ELSE
    SELECT f.FileID, f.Account, f.Directory, f.SourceName, f.Name FROM view_File f WHERE 1 = 0;
  END IF;
END $$

-- Blog
CREATE PROCEDURE Blog_Insert_Content(OUT ID INT, IN BlogID INT, IN Title VARCHAR(255), IN TitleUrl VARCHAR(255),
  IN SourceName VARCHAR(255), IN Text LONGTEXT, IN PostType INT, IN EnableComment INT, IN Hiding INT, IN Price INT,
  IN Author VARCHAR(255), IN Tags VARCHAR(255), IN DateAdded DATETIME, IN ParentID INT)
BEGIN
  DECLARE added DATETIME DEFAULT IF(DateAdded < '1900-01-02', NOW(), DateAdded);
  INSERT INTO blog_Content (BlogID, Title, TitleUrl, SourceName, Text, PostType, EnableComment, Hiding, Price, Author,
    Tags, DateAdded, DateUpdated, ParentID)
  VALUES (BlogID, IFNULL(Title, ''), TitleUrl, SourceName, Text, PostType, EnableComment, Hiding, Price,
    IFNULL(Author, ''), Tags, added, added, ParentID);
  SET ID = LAST_INSERT_ID();
  IF ParentID > 0 THEN
    UPDATE blog_Content c SET c.FeedBackCount = c.FeedBackCount + 1 WHERE c.ID = ParentID;
  END IF;
  SELECT ID;
END $$

CREATE PROCEDURE Blog_UpdateContent(IN ID INT, IN BlogID INT, IN Title VARCHAR(255), IN TitleUrl VARCHAR(255),
  IN SourceName VARCHAR(255), IN Text LONGTEXT, IN PostType INT, IN EnableComment INT, IN Hiding INT, IN Price INT,
  IN Tags VARCHAR(255), IN Author VARCHAR(255), IN DateAdded DATETIME, IN ParentID INT, IN DateUpdated DATETIME)
BEGIN
  UPDATE blog_Content c SET c.BlogID = BlogID, c.Title = IFNULL(Title, ''), c.TitleUrl = TitleUrl,
    c.SourceName = SourceName, c.Text = Text, c.PostType = PostType, c.EnableComment = EnableComment,
    c.Hiding = Hiding, c.Price = Price, c.Tags = Tags, c.Author = IFNULL(Author, ''),
    c.DateAdded = IF(DateAdded < '1900-01-02', c.DateAdded, DateAdded), c.ParentID = ParentID,
    c.DateUpdated = IF(DateUpdated < '1900-01-02', NOW(), DateUpdated)
  WHERE c.ID = ID;
END $$

-- Deletes a post with its comments, tags and category links; a comment lowers its post's count.
CREATE PROCEDURE blog_DelContent(IN ID INT)
BEGIN
  UPDATE blog_Content p JOIN blog_Content c ON c.ParentID = p.ID SET p.FeedBackCount = p.FeedBackCount - 1 WHERE c.ID = ID;
  DELETE FROM tbl_entityToTag WHERE EntityID = ID AND TagType = 1;
  DELETE FROM blog_Links WHERE PostID = ID;
  DELETE FROM blog_Content WHERE blog_Content.ParentID = ID;
  DELETE FROM blog_Content WHERE blog_Content.ID = ID;
END $$

CREATE PROCEDURE blog_DelPostTag(IN PostID INT)
BEGIN
  DELETE FROM tbl_entityToTag WHERE EntityID = PostID AND TagType = 1;
END $$

CREATE PROCEDURE blog_DelTopicLink(IN PostID INT)
BEGIN
  DELETE FROM blog_Links WHERE blog_Links.PostID = PostID;
END $$

CREATE PROCEDURE Spaces_CreateTag(IN Tag VARCHAR(50), IN EntityID INT, IN TagType INT)
BEGIN
  INSERT IGNORE INTO tbl_Tags (TagName) VALUES (Tag);
  INSERT IGNORE INTO tbl_entityToTag (TagID, EntityID, TagType)
    SELECT t.TagID, EntityID, TagType FROM tbl_Tags t WHERE t.TagName = Tag;
END $$

CREATE PROCEDURE blog_GetPostByID(IN PostID INT)
BEGIN
  SELECT c.*, bc.Account FROM blog_Content c JOIN blog_Config bc ON bc.BlogID = c.BlogID WHERE c.ID = PostID;
END $$

CREATE PROCEDURE blog_getNewPostes(IN Count INT)
BEGIN
  SELECT c.*, bc.Account FROM blog_Content c JOIN blog_Config bc ON bc.BlogID = c.BlogID
  WHERE c.PostType = 1 AND c.Hiding = 0 ORDER BY c.ID DESC LIMIT Count;
END $$

CREATE PROCEDURE blog_GetAllPostsByMonth(IN BlogID INT, IN Year INT, IN Month INT)
BEGIN
  SELECT c.*, bc.Account FROM blog_Content c JOIN blog_Config bc ON bc.BlogID = c.BlogID
  WHERE c.BlogID = BlogID AND c.PostType IN (1, 2) AND YEAR(c.DateAdded) = Year AND MONTH(c.DateAdded) = Month
  ORDER BY c.ID DESC;
END $$

CREATE PROCEDURE blog_GetFeedBack(IN ParentID INT)
BEGIN
  SELECT c.*, bc.Account FROM blog_Content c JOIN blog_Config bc ON bc.BlogID = c.BlogID
  WHERE c.ParentID = ParentID AND c.PostType = 8 ORDER BY c.ID;
END $$

CREATE PROCEDURE blog_GetPagedFeedBack(IN PageIndex INT, IN PageSize INT, IN ParentID INT, OUT Count INT)
BEGIN
  DECLARE skip INT DEFAULT PageSize * (PageIndex - 1);
  SELECT COUNT(*) INTO Count FROM blog_Content c WHERE c.ParentID = ParentID AND c.PostType = 8;
  SELECT c.*, bc.Account FROM blog_Content c JOIN blog_Config bc ON bc.BlogID = c.BlogID
  WHERE c.ParentID = ParentID AND c.PostType = 8 ORDER BY c.DateAdded DESC, c.ID DESC LIMIT skip, PageSize;
END $$

-- Tags used by the blog's posts, most used first; blog 0 is the whole site.
CREATE PROCEDURE blog_getTagTop(IN BlogID INT, IN Count INT)
BEGIN
  SELECT t.TagName, to_int(COUNT(*)) AS RefCount FROM tbl_Tags t
  JOIN tbl_entityToTag et ON et.TagID = t.TagID AND et.TagType = 1
  JOIN blog_Content c ON c.ID = et.EntityID
  WHERE BlogID = 0 OR c.BlogID = BlogID
  GROUP BY t.TagName ORDER BY COUNT(*) DESC, t.TagName LIMIT Count;
END $$

-- Categories
CREATE PROCEDURE blog_InsertCategory(OUT CategoryID INT, IN BlogID INT, IN Title VARCHAR(255), IN Active INT,
  IN CategoryType INT, IN Description TEXT, IN ParentID INT)
BEGIN
  INSERT INTO blog_Category (BlogID, Title, Active, CategoryType, Description, ParentID)
  VALUES (BlogID, Title, Active, CategoryType, Description, ParentID);
  SET CategoryID = LAST_INSERT_ID();
  SELECT CategoryID;
END $$

CREATE PROCEDURE blog_UpdateCategory(IN CategoryID INT, IN BlogID INT, IN Title VARCHAR(255), IN Active TINYINT,
  IN CategoryType INT, IN Description TEXT, IN ParentID INT)
BEGIN
  UPDATE blog_Category bc SET bc.BlogID = BlogID, bc.Title = Title, bc.Active = Active,
    bc.CategoryType = CategoryType, bc.Description = Description, bc.ParentID = ParentID
  WHERE bc.CategoryID = CategoryID;
END $$

CREATE PROCEDURE blog_DelCategory(IN CategoryID INT)
BEGIN
  DELETE FROM blog_Links WHERE blog_Links.CategoryID = CategoryID;
  DELETE FROM blog_Category WHERE blog_Category.CategoryID = CategoryID;
END $$

CREATE PROCEDURE blog_GetBlogCategory(IN CategoryID INT)
BEGIN
  SELECT * FROM blog_Category bc WHERE bc.CategoryID = CategoryID;
END $$

CREATE PROCEDURE blog_GetBlogCategoryByBlogID(IN BlogID INT)
BEGIN
  SELECT * FROM blog_Category bc WHERE bc.BlogID = BlogID ORDER BY bc.CategoryID;
END $$

CREATE PROCEDURE blog_GetBlogCategoryByAccout(IN Account VARCHAR(50))
BEGIN
  SELECT c.* FROM blog_Category c JOIN blog_Config bc ON bc.BlogID = c.BlogID
  WHERE bc.Account = Account ORDER BY c.CategoryID;
END $$

CREATE PROCEDURE blog_GetBlogCategoryByPostID(IN PostID INT)
BEGIN
  SELECT c.* FROM blog_Category c JOIN blog_Links l ON l.CategoryID = c.CategoryID
  WHERE l.PostID = PostID ORDER BY c.CategoryID;
END $$

CREATE PROCEDURE Blog_TopicToPutCategory(IN CategoryID INT, IN BlogID INT, IN PostID INT)
BEGIN
  INSERT INTO blog_Links (BlogID, CategoryID, PostID, Updated) VALUES (BlogID, CategoryID, PostID, NOW());
END $$

CREATE PROCEDURE Blog_CreateLink(IN CategoryID INT, IN BlogID INT, IN PostID INT, IN NewWindow TINYINT, IN Active TINYINT)
BEGIN
  INSERT INTO blog_Links (BlogID, CategoryID, PostID, NewWindow, Active, Updated)
  VALUES (BlogID, CategoryID, PostID, NewWindow, Active, NOW());
END $$

-- Forum: forum 0 asks for every group and forum.
CREATE PROCEDURE bbs_GetForums(IN ID INT)
BEGIN
  SELECT f.*, u.NickName AS LastNickName FROM bbs_Forums f LEFT JOIN users u ON u.Account = f.LastAccount
  WHERE ID = 0 OR f.ParentID = ID ORDER BY f.SortOrder, f.ID;
END $$

CREATE PROCEDURE bbs_AddManage(IN ForumID INT, IN Account VARCHAR(50))
BEGIN
  UPDATE bbs_Forums f SET f.Manager = IF(f.Manager IS NULL OR f.Manager = '', Account, CONCAT(f.Manager, ',', Account))
  WHERE f.ID = ForumID AND FIND_IN_SET(Account, IFNULL(f.Manager, '')) = 0;
END $$

-- A member's forum profile, made on first read.
CREATE PROCEDURE bbs_GetUserForumConfig(IN Account VARCHAR(50))
BEGIN
  INSERT IGNORE INTO bbs_UserConfig (Account, Created) SELECT u.Account, NOW() FROM users u WHERE u.Account = Account;
  SELECT * FROM view_ForumUser v WHERE v.Account = Account;
END $$

CREATE PROCEDURE bbs_UpdateUserConfig(IN Account VARCHAR(50), IN RankID INT, IN Signature VARCHAR(1000),
  IN Theme VARCHAR(50), IN NumTopics INT, IN NumReply INT, IN Approved TINYINT)
BEGIN
  UPDATE bbs_UserConfig f SET f.RankID = RankID, f.Signature = IFNULL(Signature, ''), f.Theme = IFNULL(Theme, 'default'),
    f.NumTopics = NumTopics, f.NumReply = NumReply, f.Approved = Approved
  WHERE f.Account = Account;
END $$

CREATE PROCEDURE bbs_CreateTopic(IN ForumID INT, IN Account VARCHAR(50), IN Subject VARCHAR(255), IN Content LONGTEXT,
  IN PublishDate DATETIME, IN PersonalForumID INT, IN Status INT)
BEGIN
  DECLARE published DATETIME DEFAULT IF(PublishDate < '1900-01-02', NOW(), PublishDate);
  INSERT IGNORE INTO bbs_UserConfig (Account, Created) SELECT u.Account, NOW() FROM users u WHERE u.Account = Account;
  INSERT INTO bbs_Topic (ForumID, Account, Subject, Content, PublishDate, PersonalForumID, Status, LastReplyAccount, LastReplyDate)
  VALUES (ForumID, Account, Subject, Content, published, PersonalForumID, Status, Account, published);
  SELECT LAST_INSERT_ID() INTO @topic;
  UPDATE bbs_Forums f SET f.NumTopics = f.NumTopics + 1, f.NumPosts = f.NumPosts + 1, f.LastTopicID = @topic,
    f.LastAccount = Account, f.LastPosted = published WHERE f.ID = ForumID;
  UPDATE bbs_UserConfig u SET u.NumTopics = u.NumTopics + 1 WHERE u.Account = Account;
  SELECT to_int(@topic);
END $$

CREATE PROCEDURE BBS_AddReply(IN TopicID INT, IN Account VARCHAR(50), IN Subject VARCHAR(255), IN Content LONGTEXT,
  IN ReplyDate DATETIME)
BEGIN
  DECLARE replied DATETIME DEFAULT IF(ReplyDate < '1900-01-02', NOW(), ReplyDate);
  INSERT IGNORE INTO bbs_UserConfig (Account, Created) SELECT u.Account, NOW() FROM users u WHERE u.Account = Account;
  INSERT INTO bbs_Reply (TopicID, Account, Subject, Content, ReplyDate)
  VALUES (TopicID, Account, IFNULL(Subject, ''), Content, replied);
  UPDATE bbs_Topic t SET t.ReplyCount = t.ReplyCount + 1, t.LastReplyAccount = Account, t.LastReplyDate = replied
  WHERE t.ID = TopicID;
  UPDATE bbs_Forums f JOIN bbs_Topic t ON t.ForumID = f.ID SET f.NumPosts = f.NumPosts + 1, f.LastTopicID = t.ID,
    f.LastAccount = Account, f.LastPosted = replied WHERE t.ID = TopicID;
  UPDATE bbs_UserConfig u SET u.NumReply = u.NumReply + 1 WHERE u.Account = Account;
END $$

CREATE PROCEDURE BBS_DelReply(IN ID INT)
BEGIN
  UPDATE bbs_Topic t JOIN bbs_Reply r ON r.TopicID = t.ID SET t.ReplyCount = t.ReplyCount - 1 WHERE r.ID = ID;
  UPDATE bbs_Forums f JOIN bbs_Topic t ON t.ForumID = f.ID JOIN bbs_Reply r ON r.TopicID = t.ID
    SET f.NumPosts = f.NumPosts - 1 WHERE r.ID = ID;
  DELETE FROM bbs_Reply WHERE bbs_Reply.ID = ID;
END $$

CREATE PROCEDURE BBS_DelTopic(IN ID INT)
BEGIN
  UPDATE bbs_Forums f JOIN bbs_Topic t ON t.ForumID = f.ID
    SET f.NumTopics = f.NumTopics - 1, f.NumPosts = f.NumPosts - 1 - t.ReplyCount WHERE t.ID = ID;
  DELETE FROM bbs_Reply WHERE TopicID = ID;
  DELETE FROM bbs_Topic WHERE bbs_Topic.ID = ID;
END $$

CREATE PROCEDURE Bbs_AlterTopicStatus(IN ID INT, IN Status INT)
BEGIN
  UPDATE bbs_Topic t SET t.Status = Status WHERE t.ID = ID;
END $$

-- A forum's topics, the newest reply first.
CREATE PROCEDURE bbs_GetTopicPaged(IN PageIndex INT, IN PageSize INT, IN ForumID INT, OUT Count INT)
BEGIN
  DECLARE skip INT DEFAULT PageSize * (PageIndex - 1);
  SELECT COUNT(*) INTO Count FROM bbs_Topic t WHERE t.ForumID = ForumID;
  SELECT t.*, a.NickName, l.NickName AS LastReplyUser FROM bbs_Topic t
  LEFT JOIN users a ON a.Account = t.Account LEFT JOIN users l ON l.Account = t.LastReplyAccount
  WHERE t.ForumID = ForumID ORDER BY t.LastReplyDate DESC, t.ID DESC LIMIT skip, PageSize;
END $$

-- A topic (IsReply 0) followed by its replies, a page at a time; Count counts both.
CREATE PROCEDURE bbs_GetPostViewPaged(IN PageIndex INT, IN PageSize INT, IN ID INT, OUT Count INT)
BEGIN
  DECLARE skip INT DEFAULT PageSize * (PageIndex - 1);
  UPDATE bbs_Topic t SET t.ReadCount = t.ReadCount + 1 WHERE t.ID = ID;
  SELECT to_int(COUNT(*) + 1) INTO Count FROM bbs_Reply r WHERE r.TopicID = ID;
  SELECT * FROM view_PostItem p WHERE p.TopicID = ID ORDER BY p.IsReply, p.ID LIMIT skip, PageSize;
END $$

CREATE PROCEDURE bbs_GetPostItem(IN ID INT, IN IsReply TINYINT)
BEGIN
  SELECT * FROM view_PostItem p WHERE p.ID = ID AND p.IsReply = IF(IsReply <> 0, 1, 0);
END $$

DELIMITER ;
