/*
 * Holds the placement of one post in a blog category as plain properties, with no checks. A new
 * link is active and is stamped with the local time at which the object was created.
 */
using System;

namespace Spaces.Blog
{
    /// <summary>
    /// Puts a post into a blog category.
    /// </summary>
    public class Link
    {
        int blogID;
        int categoryID;
        int postID;
        int linkID;
        bool newWindow;
        bool isActive = true;
        /// <summary>
        /// DateTime.Now is local time, read when the object is built rather than when it is saved.
        /// It changes only when Updated is assigned.
        /// </summary>
        DateTime updated = DateTime.Now;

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
        public int PostID
        {
            get { return postID; }
            set { postID = value; }
        }
        public int LinkID
        {
            get { return linkID; }
            set { linkID = value; }
        }
        public bool NewWindow
        {
            get { return newWindow; }
            set { newWindow = value; }
        }
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }
        public DateTime Updated
        {
            get { return updated; }
            set { updated = value; }
        }
    }
}
