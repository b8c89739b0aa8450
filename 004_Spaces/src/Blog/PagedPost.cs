/*
 * Carries the paging arguments for a post query. The constructor fills every field except Hiding,
 * which stays false until set. Going by its own comment, Hiding says whether hidden posts are
 * included.
 */
namespace Spaces.Blog
{
    /// <summary>
    /// Paging of a blog's posts, in one category when CategoryID is above 0. PageIndex counts
    /// from 1.
    /// </summary>
    public class PagedPost
    {
        int blogID;
        int categoryID;
        int pageIndex;
        int pageSize;
        PostType postType;
        bool hiding;

        /// <summary>
        /// Keeps all five values exactly as passed. No bounds are checked, so a PageIndex of 0 is
        /// not turned into 1, and a PageSize of 0 is kept as 0.
        /// </summary>
        public PagedPost(int blogID, int categoryID, int pageIndex, int pageSize, PostType postType)
        {
            this.blogID = blogID;
            this.categoryID = categoryID;
            this.pageIndex = pageIndex;
            this.pageSize = pageSize;
            this.postType = postType;
        }

        public int BlogID
        {
            get { return blogID; }
            set { blogID = value; }
        }
        public int CategoryID
        {
            get { return categoryID; }
            set { categoryID = value; }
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
        public PostType PostType
        {
            get { return postType; }
            set { postType = value; }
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
