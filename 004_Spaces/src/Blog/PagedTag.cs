/*
 * Carries the paging arguments for a tag query and has no constructor. A new instance asks for
 * page 1 of 10 posts, with BlogID 0 and Hiding false until they are set.
 */
namespace Spaces.Blog
{
    /// <summary>
    /// Paging of a blog's posts with one tag. PageIndex counts from 1.
    /// </summary>
    public class PagedTag
    {
        int blogID;
        /// <summary>
        /// Null until set, and nothing in this class requires a tag to be given.
        /// </summary>
        string tagName;
        int pageIndex = 1;
        int pageSize = 10;
        bool hiding;

        public int BlogID
        {
            get { return blogID; }
            set { blogID = value; }
        }
        public string TagName
        {
            get { return tagName; }
            set { tagName = value; }
        }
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
        /// 是否包括隐藏的贴子
        /// </summary>
        public bool Hiding
        {
            get { return hiding; }
            set { hiding = value; }
        }
    }
}
