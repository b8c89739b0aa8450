/*
 * Manages a user's drive folders as UserDirectory records through SpacesDataProvider, and creates
 * the matching folders on disk under the configured upload path. Records are written in batches
 * through CreateDirectoryList. Disk folders go through createFolder, which first checks that the
 * target stays inside the account's folder. InitUserDirectorys combines both for a new account,
 * using the four defaults from GetDefaultDirectorys.
 */
namespace Spaces
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;

    public static class Directorys
    {
        public static void CreateDirectory(UserDirectory u)
        {
            List<UserDirectory> list = new List<UserDirectory>();
            list.Add(u);
            CreateDirectoryList(list);
        }

        /// <summary>
        /// Stores the record before creating the folder, so a path rejected by createFolder throws
        /// after the record already exists.
        /// </summary>
        public static void CreateDirectory(UserDirectory u, bool isCreateDir)
        {
            List<UserDirectory> list = new List<UserDirectory>();
            list.Add(u);
            CreateDirectoryList(list);
            if (isCreateDir)
            {
                createFolder(u);
            }
        }

        public static void CreateDirectoryList(List<UserDirectory> list)
        {
            SpacesDataProvider.Instance().CreateDirectorys(list);
        }

        public static int DelFolder(int directoryID)
        {
            return SpacesDataProvider.Instance().DelFolder(directoryID);
        }

        /// <summary>
        /// Builds four system entries for the account: root "/", a documents folder, and the music
        /// and album folders named by Config. All four share one timestamp taken once from
        /// DateTime.Now, and the music and album paths already carry the leading slash that Config
        /// adds.
        /// </summary>
        private static List<UserDirectory> GetDefaultDirectorys(string Account)
        {
            List<UserDirectory> list = new List<UserDirectory>();
            UserDirectory root = new UserDirectory();
            root.Directory = "/";
            root.Attribute = Attribute.System;
            root.Created = DateTime.Now;
            root.Description = "我的U盘";
            root.Limits = "LR";
            root.Password = string.Empty;
            root.Updated = root.Created;
            root.Account = Account;
            list.Add(root);
            UserDirectory documents = new UserDirectory();
            documents.Directory = @"/我的文档";
            documents.Attribute = Attribute.System;
            documents.Created = root.Created;
            documents.Description = "存放我常用文档的地方";
            documents.Limits = "L";
            documents.Password = string.Empty;
            documents.Updated = root.Created;
            documents.Account = Account;
            list.Add(documents);
            UserDirectory music = new UserDirectory();
            music.Directory = Config.GetConfig().DefaultMusic;
            music.Attribute = Attribute.System;
            music.Created = root.Created;
            music.Description = "我的音乐我做主";
            music.Limits = "LR";
            music.Password = string.Empty;
            music.Updated = root.Created;
            music.Account = Account;
            list.Add(music);
            UserDirectory album = new UserDirectory();
            album.Directory = Config.GetConfig().DefaultAlbum;
            album.Attribute = Attribute.System;
            album.Created = root.Created;
            album.Description = "我的图库,相册,图片";
            album.Limits = "LR";
            album.Password = string.Empty;
            album.Updated = root.Created;
            album.Account = Account;
            list.Add(album);
            return list;
        }

        public static UserDirectory GetDirectory(int directoryID)
        {
            return SpacesDataProvider.Instance().GetUserDirectory(string.Empty, directoryID);
        }

        /// <summary>
        /// Maps a row by column name. Attribute is read as an unsigned integer and cast to the
        /// enum, so a negative or non-numeric value throws during conversion.
        /// </summary>
        private static UserDirectory GetDirectory(DataRowView dr)
        {
            UserDirectory directory = new UserDirectory();
            directory.DirectoryID = Convert.ToInt32(dr["DirectoryID"]);
            directory.Account = Convert.ToString(dr["Account"]);
            directory.Directory = Convert.ToString(dr["Directory"]);
            directory.ParentID = Convert.ToInt32(dr["ParentID"]);
            directory.Attribute = (Attribute) Convert.ToUInt32(dr["Attribute"]);
            directory.Password = Convert.ToString(dr["Password"]);
            directory.Description = Convert.ToString(dr["Description"]);
            directory.Limits = Convert.ToString(dr["limits"]);
            directory.Created = Convert.ToDateTime(dr["Created"]);
            directory.Updated = Convert.ToDateTime(dr["Updated"]);
            return directory;
        }

        public static List<UserDirectory> GetDirectorys(string account, int directoryID)
        {
            return SpacesDataProvider.Instance().GetUserDirectorys(account, directoryID);
        }

        public static UserDirectory GetUserRootDirectory(string account)
        {
            return SpacesDataProvider.Instance().GetUserDirectory(account, 0);
        }

        /// <summary>
        /// Folders are created on disk before any record is stored, so a rejected or failing path
        /// stops the method with no records written, while folders made before the failure stay on
        /// disk.
        /// </summary>
        public static void InitUserDirectorys(string account)
        {
            List<UserDirectory> defaultDirectorys = GetDefaultDirectorys(account);
            foreach (UserDirectory ud in defaultDirectorys)
            {
                createFolder(ud);
            }
            CreateDirectoryList(defaultDirectorys);
        }

        /// <summary>
        /// Removes only the first entry with that ID. Returning right after Remove matters, because
        /// continuing the foreach over the changed list would throw InvalidOperationException. A
        /// null list or no match leaves everything unchanged.
        /// </summary>
        public static void Remove(List<UserDirectory> list, int folderID)
        {
            if (list != null)
            {
                foreach (UserDirectory directory in list)
                {
                    if (directory.DirectoryID == folderID)
                    {
                        list.Remove(directory);
                        return;
                    }
                }
            }
        }

        public static int UpdateDirectory(UserDirectory ud)
        {
            return SpacesDataProvider.Instance().UpdateDirectory(ud);
        }

        /// <summary>
        /// Builds the folder path from the upload path, the account and the drive path. It rejects
        /// the path unless the account folder lies within the upload folder and the target lies
        /// within the account folder, so account names or drive paths whose .. segments resolve
        /// elsewhere throw ArgumentException.
        /// </summary>
        private static void createFolder(UserDirectory ud)
        {
            string uploadFilesPath = Config.GetConfig().UploadFilesPath;
            string uploadRoot = Path.GetFullPath(uploadFilesPath + Path.DirectorySeparatorChar);
            // Both roots end in a separator so isWithin compares whole folder names. The root
            // drive path "/" resolves to exactly the account folder, so it passes.
            string accountRoot = Path.GetFullPath(Path.Combine(uploadFilesPath, ud.Account) + Path.DirectorySeparatorChar);
            // Drive paths use "/" and are turned into the platform separator, e.g. "/Music" becomes
            // "\Music" under the account folder.
            string path = Path.Combine(uploadFilesPath, ud.Account) + ud.Directory.Replace('/', Path.DirectorySeparatorChar);
            if (!isWithin(accountRoot, uploadRoot) || !isWithin(Path.GetFullPath(path), accountRoot))
            {
                throw new ArgumentException("The folder path is outside the upload folder.");
            }
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Both sides are trimmed and given exactly one trailing separator before an ordinal,
        /// case-insensitive prefix test. Example: path C:\Upload\bob2 against root C:\Upload\bob
        /// becomes C:\Upload\bob2\ and C:\Upload\bob\, which do not match, while a path equal to
        /// the root does.
        /// </summary>
        private static bool isWithin(string path, string root)
        {
            string p = path.TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string r = root.TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            return p.StartsWith(r, StringComparison.OrdinalIgnoreCase);
        }
    }
}
