/*
 * Static entry points for user accounts and their configs. Most methods pass straight to
 * SpacesDataProvider. The two "current" methods resolve the user from SelroRelContext and read
 * through Cacher, by account when one is set and otherwise by blog ID. DelUser also removes the
 * account's upload folder.
 */
using System.IO;
using System.Web;

namespace Spaces
{
    /// <summary>
    /// Handles the user's account
    /// </summary>
    public class Users
    {

        public static void DelUser(string Account)
        {
            // The folder is the account name under the configured upload path. It is removed with
            // all its contents before the database record, so if the folder delete throws, the
            // record stays.
            string destPath = Path.Combine(Config.GetConfig().UploadFilesPath, Account);

            DirectoryInfo dir = new DirectoryInfo(destPath);
            if (dir.Exists)
                dir.Delete(true);

            SpacesDataProvider.Instance().DelUser(Account);
        }

        public static UserConfig GetUserConfig(string account)
        {
            return SpacesDataProvider.Instance().GetUserConfig(account);
        }

        public static void CreateUser(User u)
        {
            SpacesDataProvider.Instance().CreateUser(u);
        }

        public static void UpdateUser(User u)
        {
            SpacesDataProvider.Instance().UpdateUser(u);
        }

        public static int CerateUserConfig(UserConfig uc)
        {
            return SpacesDataProvider.Instance().CreateUserConfig(uc);
        }

        public static int UpdateUserConfig(UserConfig uc)
        {
            return SpacesDataProvider.Instance().UpdateUserConfig(uc);
        }

        public static UserConfig GetUserConfigByBlogID(int blogID)
        {
            return SpacesDataProvider.Instance().GetUserConfigByBlogID(blogID);
        }

        public static User GetUser(string account)
        {
            return SpacesDataProvider.Instance().GetUser(account);
        }

        public static UserConfig GetCurrentUserConfig()
        {
            UserConfig uc = null;
            string account = SelroRelContext.Current.Account;
            // Only an empty string falls back to the BlogID lookup. A null account is not equal to
            // string.Empty, so it goes to the account branch.
            if (account != string.Empty)
            {
                uc = Cacher.GetUserConfig(account);
            }
            else
            {
                uc = Cacher.GetUserConfigByBlogID(SelroRelContext.Current.BlogID);
            }
            return uc;
        }

        public static User GetCurrentUser()
        {
            User u = null;
            string account = SelroRelContext.Current.Account;
            if (account != string.Empty)
            {
                u = Cacher.GetUser(account);
            }
            else
            {
                u = Cacher.GetUserByBlogID(SelroRelContext.Current.BlogID);
            }
            return u;
        }
    }
}
