/*
 * Plain data record for one list entry of an account, with an ID, a list type, a title, a
 * parameter, a source URL and a description. It carries no logic of its own. UserLists hands it to
 * the data provider to create or update it, and gets lists of it back per account.
 */
namespace Spaces
{
    /// <summary>
    /// Blog Roll
    /// </summary>
    public class UserList
    {
        string account;

        public string Account
        {
            get { return account; }
            set { account = value; }
        }

        UserListTyle listType;

        public UserListTyle ListType
        {
            get { return listType; }
            set { listType = value; }
        }

        int id;

        public int ID
        {
            get { return id; }
            set { id = value; }
        }
        string title;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        string parameter;

        public string Parameter
        {
            get { return parameter; }
            set { parameter = value; }
        }

        string sourceUrl;

        public string SourceUrl
        {
            get { return sourceUrl; }
            set { sourceUrl = value; }
        }

        string description;

        public string Description
        {
            get { return description; }
            set { description = value; }
        }
    }
}
