/*
 * Static entry points for blog posts, feedback, tags and recent activity. Post and feedback calls
 * go straight to SpacesDataProvider.Instance() on every call, while GetNewUpdateBlog and GetTagTop
 * go through Cacher instead. The paged methods return one page as a list and report the full match
 * count through their out parameter, which the provider fills.
 */
namespace Spaces
{
    using Spaces.Blog;
    using System.Collections.Generic;
    using System.Data;

    public static class Blogs
    {
        public static int CreatePost(DayBook blog)
        {
            return SpacesDataProvider.Instance().CreatePost(blog);
        }

        public static List<DayBook> GetAllPagedFeedBack(PagedFeedBack p, out int count)
        {
            return SpacesDataProvider.Instance().GetAllPagedFeedBack(p, out count);
        }

        public static int DelPost(int postID)
        {
            return SpacesDataProvider.Instance().DelPost(postID);
        }

        public static List<DayBook> GetFeedBack(int parentID)
        {
            return SpacesDataProvider.Instance().GetFeedBack(parentID);
        }

        /// <summary>
        /// Shorthand for GetPost with blog ID 0, so the lookup is by post ID plus that fixed blog
        /// value.
        /// </summary>
        public static DayBook GetPost(int postID)
        {
            return GetPost(postID, 0);
        }

        public static DayBook GetPost(int postID, int blogID)
        {
            return SpacesDataProvider.Instance().GetPost(postID, blogID);
        }

        public static List<DayBook> GetPagedFeedBack(PagedFeedBack p, out int TotalRecords)
        {
            return SpacesDataProvider.Instance().GetPagedFeedBack(p, out TotalRecords);
        }

        public static List<DayBook> GetPagedPost(PagedPost p, out int TotalRecords)
        {
            return SpacesDataProvider.Instance().GetPagedPost(p, out TotalRecords);
        }

        public static List<DayBook> GetPagedPostsByTag(PagedTag p, out int TotalRecords)
        {
            return SpacesDataProvider.Instance().GetPagedPostsByTag(p, out TotalRecords);
        }

        public static void GetBlogByDay()
        {
        }

        /// <summary>
        /// The year and month are passed on as given; no range check happens here.
        /// </summary>
        public static List<DayBook> Blog_GetAllPostsByMonth(int blogID, int year, int month)
        {
            return SpacesDataProvider.Instance().Blog_GetAllPostsByMonth(blogID, year, month);
        }

        public static List<DayBook> GetNewPosts(int count)
        {
            return SpacesDataProvider.Instance().GetNewPosts(count);
        }

        /// <summary>
        /// Goes through Cacher rather than SpacesDataProvider, unlike the post methods around it.
        /// </summary>
        public static DataView GetNewUpdateBlog(int count)
        {
            return Cacher.GetNewUpdateBlog(count);
        }

        /// <summary>
        /// GetSiteTagTop is GetTagTop with blog ID 0, so it shares Cacher's path for that ID.
        /// </summary>
        public static List<TagItem> GetSiteTagTop(int count)
        {
            return GetTagTop(0, count);
        }

        public static List<TagItem> GetTagTop(int blogID, int count)
        {
            return Cacher.GetTagTop(blogID, count);
        }

        public static int UpdatePost(DayBook blog)
        {
            return SpacesDataProvider.Instance().UpdatePost(blog);
        }
    }
}
