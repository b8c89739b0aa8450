/*
 * Carries the paging arguments for a comment query. The constructor sets the post, the page index
 * and the page size, while BlogID stays 0 until it is assigned.
 */
namespace Spaces.Blog
{
    /// <summary>
    /// Paging of comments: a post's (ParentID) or a blog's (BlogID). PageIndex counts from 1.
    /// </summary>
    public class PagedFeedBack
    {
        int blogID;
        int parentID;
        int pageIndex;
        int pageSize;

        /// <summary>
        /// Stores the values as given, with no range checks, so a page index or size of 0 or below
        /// passes through unchanged.
        /// </summary>
        public PagedFeedBack(int parentID, int pageIndex, int pageSize)
        {
            this.parentID = parentID;
            this.pageIndex = pageIndex;
            this.pageSize = pageSize;
        }

        public int BlogID
        {
            get { return blogID; }
            set { blogID = value; }
        }
        public int ParentID
        {
            get { return parentID; }
            set { parentID = value; }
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
    }
}
