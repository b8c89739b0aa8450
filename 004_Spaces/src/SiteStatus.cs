/*
 * Carries site-wide totals, such as users, posts, hits, files, tags and links, as plain
 * properties; each setter stores what it is given without checks, so accuracy depends on whoever
 * fills it.
 */
using System.Web;
using System.Security.Cryptography;

namespace Spaces
{
	public class SiteStatus
	{
		private int userCount;
		private int postCount;
		private int commentCount;
		private int postHitCount;
		private int directoryCount;
		private int fileCount;
		/// <summary>
		/// FileSize alone is long, since a summed size can exceed int's limit of 2,147,483,647
		/// while the other counts stay int.
		/// </summary>
		private long fileSize;
		private int fileKeyCount;
		private int tagCount;
		private int tagRefCount;
		private int blogCategoryCount;
		private int linkCount;
		private int listCount;

		/// <summary>
		/// Nothing ties the counts together, so TagRefCount and TagCount, or PostCount and
		/// CommentCount, may disagree if they are set separately.
		/// </summary>
		public int UserCount
		{
			get { return userCount; }
			set { userCount = value; }
		}
		public int PostCount
		{
			get { return postCount; }
			set { postCount = value; }
		}
		public int CommentCount
		{
			get { return commentCount; }
			set { commentCount = value; }
		}
		public int PostHitCount
		{
			get { return postHitCount; }
			set { postHitCount = value; }
		}
		public int DirectoryCount
		{
			get { return directoryCount; }
			set { directoryCount = value; }
		}
		public int FileCount
		{
			get { return fileCount; }
			set { fileCount = value; }
		}
		public long FileSize
		{
			get { return fileSize; }
			set { fileSize = value; }
		}
		public int FileKeyCount
		{
			get { return fileKeyCount; }
			set { fileKeyCount = value; }
		}
		public int TagCount
		{
			get { return tagCount; }
			set { tagCount = value; }
		}
		public int TagRefCount
		{
			get { return tagRefCount; }
			set { tagRefCount = value; }
		}
		public int BlogCategoryCount
		{
			get { return blogCategoryCount; }
			set { blogCategoryCount = value; }
		}
		public int LinkCount
		{
			get { return linkCount; }
			set { linkCount = value; }
		}
		public int ListCount
		{
			get { return listCount; }
			set { listCount = value; }
		}
	}
}
