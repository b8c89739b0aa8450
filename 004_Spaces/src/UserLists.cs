/*
 * Thin static facade over two services. Create, update and delete go straight to
 * SpacesDataProvider, while reading and clearing an account's lists go through Cacher.
 */
using System.Collections.Generic;

namespace Spaces
{
    public static class UserLists
    {
        public static int CreateUserList(UserList ul)
        {
            return SpacesDataProvider.Instance().CreateUserList(ul);
        }

        public static int UpdateUserList(UserList ul)
        {
            return SpacesDataProvider.Instance().UpdateUserList(ul);
        }

        public static int DelUserList(int ID)
        {
            return SpacesDataProvider.Instance().DelUserList(ID);

        }

        /// <summary>
        /// This reads through Cacher, and the write methods above do not call ClearUserList
        /// themselves.
        /// </summary>
        public static List<UserList> GetUserListByAccount(string account)
        {
            return Cacher.GetUserListByAccount(account);
        }

        public static void ClearUserList(string account)
        {
            Cacher.ClearUserList(account);
        }
    }
}
