/*
 * Hands a blog ID straight to the data provider instance and returns its category list unchanged.
 */
using System.Collections.Generic;
using Spaces.Blog;

namespace Spaces
{
    public static class BlogCategories
    {
        public static List<BlogCategory> GetBlogCategoryByBlogID(int blogID)
        {
            return SpacesDataProvider.Instance().GetBlogCategoryByBlogID(blogID);
        }
    }
}
