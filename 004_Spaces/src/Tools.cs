/*
 * Resolves what the current request refers to, using values from SelroRelContext.Current: access
 * rights, the directory, the file, the user and config, and physical file paths under the
 * configured upload root. Paths are built from the upload root, then the account, then a directory
 * whose / or , separators become the platform separator, then the file name. Failures either throw
 * ApplicationException or write a message and end the response.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Resources;

namespace Spaces
{
    public class Tools
    {
        public Tools()
        {
        }

        public static string GetLimits(string directoryLimits)
        {
            // The page owner gets the full rights string. Everyone else gets a value computed by
            // Utils.GetLimits from the guest limits in the viewed user's config and the
            // directory's own limits.
            if (IsManage)
            {
                return "LCERWD";
            }
            return Utils.GetLimits(GetCurrentUserConfig().GuestLimits, directoryLimits);

        }

        public static bool IsManage
        {
            get
            {                
                string userAccount = SelroRelContext.Current.Context.User.Identity.Name;
                // Compares the signed-in identity name with the Account query value,
                // case-sensitively.
                return userAccount == SelroRelContext.Current.Account;
            }
        }

        public static string GetFilePath(string account, string dir, string fileName)
        {
            string path = Path.Combine( Config.GetConfig().UploadFilesPath , account);
            // dir is appended as text, not through Path.Combine, so its leading slash supplies the
            // separator. For example, root U, account a, dir /docs/ and file f.txt give
            // U\a\docs\f.txt on Windows.
            path += dir.Replace('/', Path.DirectorySeparatorChar);
            path = Path.Combine(path, fileName);
            return path;
        }

        /// <summary>
        /// 取当前文件夹
        /// </summary>
        /// <returns></returns>
        public static UserDirectory GetCurrentDirectory()
        {
            int dirID = SelroRelContext.Current.DirectoryID;
            string account = SelroRelContext.Current.Account;
           

            // Directory ids below 1 select the account's root directory. Any other id must belong
            // to the same account, compared case-insensitively, or an ApplicationException is
            // thrown.
            if (dirID < 1)
            {
                return Directorys.GetUserRootDirectory(SelroRelContext.Current.Account);
            }
            UserDirectory ud = Directorys.GetDirectory(dirID);
            if (ud == null || ud.Account.ToLower() != account.ToLower()) throw new ApplicationException("该目录不存在！");
            return ud;
        }

        public static UserFile GetCurrentFile()
        {
            int fileID = SelroRelContext.Current.FileID;
            UserFile uf = Files.GetFile(fileID);
            if (uf == null) throw new ApplicationException("文件不存在！");
            return uf;
        }

        public static UserConfig GetCurrentUserConfig()
        {
            string account = SelroRelContext.Current.Account;
            int blogID = SelroRelContext.Current.BlogID;
            // Null comes back only when there is neither an account nor a blog id; a lookup that
            // finds nothing yields a new empty UserConfig instead. Reading BlogID may itself fill
            // the id from the account's config, and a known blog id takes precedence over the
            // account.
            if (account == string.Empty && blogID < 1) return null;

            UserConfig uc;
            if (blogID > 0)
            {
                 uc = Cacher.GetUserConfigByBlogID(blogID);
            }
            else
            {
                uc = Cacher.GetUserConfig(account);
            }
            if (uc != null)
            {
                return uc;
            }
            return new UserConfig();
        }

        /// <summary>
        /// 取当前相对路径
        /// </summary>
        /// <returns></returns>
        public static string GetFilePath()
        {
            string account = SelroRelContext.Current.Account;
            string fileName = SelroRelContext.Current.FileName;
            if (!Utils.CheckFileName(fileName))
            {
                // Response.End stops the request with a ThreadAbortException, so the later steps
                // are not reached after either message is written.
                SelroRelContext.Current.Context.Response.Write("错误的文件名！");
                SelroRelContext.Current.Context.Response.End();
            }
            int dirID = SelroRelContext.Current.DirectoryID;
            UserDirectory ud = Directorys.GetDirectory(dirID);
            // Unlike GetCurrentDirectory, the account match here is case-sensitive.
            if (ud == null || ud.Account != account)
            {
                SelroRelContext.Current.Context.Response.Write("文件不存在！");
                SelroRelContext.Current.Context.Response.End();
            }
            return GetFilePath(account, ud.Directory, fileName);
        }

        /// <summary>
        /// 取当前相对路径
        /// </summary>
        /// <returns></returns>
        public static void GetFilePath(out string filePath)
        {
            string account = SelroRelContext.Current.Account;
            string curDir = SelroRelContext.Current.CurrentDirectory;
            string fileName = SelroRelContext.Current.FileName;
            string uploadRoot = Config.GetConfig().UploadFilesPath;
            string accountRoot = Path.Combine(uploadRoot, account);
            string path = accountRoot;
            // CurrentDirectory uses commas as separators and has .. removed, so ,docs,x gives the
            // account root plus \docs\x. The IsWithin checks then require the account folder to
            // sit inside the upload root and the final path to sit inside the account folder.
            path += curDir.Replace(',', Path.DirectorySeparatorChar).Replace("..","");
            path = Path.Combine(path, fileName); 
            if (!IsWithin(uploadRoot, accountRoot) || !IsWithin(accountRoot, path))
            {
                throw new ApplicationException("文件不存在！");
            }
            filePath = path;
        }

        private static bool IsWithin(string basePath, string path)
        {
            // Both paths are made absolute and the base gets exactly one trailing separator, so
            // U\ab\f does not count as inside U\a, and the base folder does not count as inside
            // itself. Case is ignored, and empty input means the working directory.
            string root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        public static string GetUpDir(string dir)
        {
            string upDir = string.Empty;
            //去掉最后一部分来计算上层目录
            upDir = dir.Substring(0, dir.LastIndexOf('/'));
            if (!upDir.EndsWith("/"))
            {
                upDir += "/";
            }
            return upDir;
        }

        public static  User GetUserBySession()
        {
           string account=SelroRelContext.Current.Context.User.Identity.Name;
           // Reads the user directly from the data provider, while the config variant below goes
           // through Cacher and falls back to a new empty UserConfig.
           return SpacesDataProvider.Instance().GetUser(account); 
        }

        public static UserConfig GetUserConfigBySession()
        {
            string account = SelroRelContext.Current.Context.User.Identity.Name;
            UserConfig uc = Cacher.GetUserConfig(account);
            if (uc != null)
            {
                return uc;
            }
            return new UserConfig();
        }

        public static string GetFilePath(string account, UserFile uf)
        {
            string path = Path.Combine(Config.GetConfig().UploadFilesPath, account);
            // Builds the same layout as the directory-based overload, but the directory and file
            // name come from the UserFile, with .. removed from the directory. GetFileDirectory
            // below stops before the file name.
            path += uf.Directory.Replace('/', Path.DirectorySeparatorChar).Replace("..", "");
            path = Path.Combine(path, uf.SourceName);
            return path;
        }

        public static string GetFileDirectory(string account, UserFile uf)
        {
            string path = Path.Combine(Config.GetConfig().UploadFilesPath, account);
            path += uf.Directory.Replace('/', Path.DirectorySeparatorChar).Replace("..", "");
            return path;
        }
    }
}
