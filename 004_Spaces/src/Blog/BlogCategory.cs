/*
 * Holds one blog category as plain get/set properties, with no checks on any value. A new instance
 * is active, of type PostCollection, has an empty description, and has zero IDs.
 */
namespace Spaces.Blog
{
    /// <summary>
    /// A category of a member's blog.
    /// </summary>
    public class BlogCategory
    {
        int blogID;
        int categoryID;
        string title;
        bool isActive = true;
        /// <summary>
        /// Every new category is a PostCollection until CategoryType is set.
        /// </summary>
        BlogCategoryType categoryType = BlogCategoryType.PostCollection;
        int parentID;
        /// <summary>
        /// Starts as an empty string, so Description is not null unless it is set to null. Title
        /// has no such default and stays null until it is set.
        /// </summary>
        string description = string.Empty;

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
        public string Title
        {
            get { return title; }
            set { title = value; }
        }
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }
        public BlogCategoryType CategoryType
        {
            get { return categoryType; }
            set { categoryType = value; }
        }
        public int ParentID
        {
            get { return parentID; }
            set { parentID = value; }
        }
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
    }
}
