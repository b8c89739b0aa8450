/*
 * Carries the paging arguments for a member list. A new instance asks for page 1 of 10, with an
 * empty Letter and GroupID 0, and no setter checks its value.
 */
namespace Spaces
{
    /// <summary>
    /// Paging of member lists; PageIndex counts from 1.
    /// </summary>
    public class PagedUser
    {
        int pageIndex = 1;
        int pageSize = 10;
        /// <summary>
        /// Empty rather than null by default.
        /// </summary>
        string letter = string.Empty;
        int groupID;

        public int PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }
        /// <summary>
        /// 帐号的首字母
        /// </summary>
        public string Letter
        {
            get { return letter; }
            set { letter = value; }
        }
        public int GroupID
        {
            get { return groupID; }
            set { groupID = value; }
        }
    }
}
