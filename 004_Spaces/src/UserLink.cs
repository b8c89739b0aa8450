/*
 * Holds one entry of a member's link list or menu as plain get/set properties with no checks.
 * Every field starts at its type's default: LinkType is the enum's zero value, NewWindow is false,
 * and the strings are null until set.
 */
namespace Spaces
{
    /// <summary>
    /// A link of a member's link list or menu.
    /// </summary>
    public class UserLink
    {
        string account;
        int linkID;
        LinkType linkType;
        bool newWindow;
        string urlAddress;
        string linkName;

        public string Account
        {
            get { return account; }
            set { account = value; }
        }
        public int LinkID
        {
            get { return linkID; }
            set { linkID = value; }
        }
        public LinkType LinkType
        {
            get { return linkType; }
            set { linkType = value; }
        }
        public bool NewWindow
        {
            get { return newWindow; }
            set { newWindow = value; }
        }
        public string UrlAddress
        {
            get { return urlAddress; }
            set { urlAddress = value; }
        }
        public string LinkName
        {
            get { return linkName; }
            set { linkName = value; }
        }
    }
}
