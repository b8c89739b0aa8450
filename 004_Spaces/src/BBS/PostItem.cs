/*
 * Holds one forum post together with its author's profile and rank details, as plain get/set
 * properties over private fields. The only logic is Exp, which is derived from the author's post
 * and reply counts instead of being stored.
 */
using System;

namespace Spaces.BBS
{
	/// <summary>
	/// PostItem
	/// </summary>
	public class PostItem
	{
		private int    id;
		private int topicID;
        private string account;
		private string signature;
		private string nickName;
		private int postCount;
		private int replyCount;
		private string avatarImage;
		private string rankName;
		private string rankImage;
		/// <summary>
		/// Created and PublishDate are separate values, and each reads as DateTime.MinValue until
		/// it is set.
		/// </summary>
		private DateTime created;
		private string title;
		private string content;
		private bool   isReply;
		private DateTime publishDate;

		public int ID {
			get{
				return id;
			}
			set{
				id = value;
			}
		}
		public int TopicID {
			get{
				return topicID;
			}
			set{
				topicID = value;
			}
		}
		public string Account {
			get{
				return account;
			}
			set{
				account = value;
			}
		}
		public string Signature {
			get{
				return signature;
			}
			set{
				signature = value;
			}
		}
		public string NickName {
			get{
				return nickName;
			}
			set{
				nickName = value;
			}
		}
		public int PostCount {
			get{
				return postCount;
			}
			set{
				postCount = value;
			}
		}

		/// <summary>
		/// Exp is worked out again on every read. Each post counts five and each reply counts one,
		/// so 3 posts and 4 replies give 3*5+4 = 19. The arithmetic is unchecked, so very large
		/// counts wrap around.
		/// </summary>
		public int Exp {
			get {
				return PostCount * 5 + ReplyCount;
			}
		}

		public int ReplyCount {
			get{
				return replyCount;
			}
			set{
				replyCount = value;
			}
		}
		public string AvatarImage{
			get{
				return avatarImage;
			}
			set{
				avatarImage = value;
			}
		}
		public string RankName {
			get{
				return rankName;
			}
			set{
				rankName = value;
			}
		}
		public string RankImage {
			get{
				return rankImage;
			}
			set{
				rankImage = value;
			}
		}
		public DateTime Created {
			get{
				return created;
			}
			set{
				created = value;
			}
		}
		public string Title {
			get{
				return title;
			}
			set{
				title = value;
			}
		}
		public string Content {
			get{
				return content;
			}
			set{
				content = value;
			}
		}
		public bool IsReply {
			get{
				return isReply;
			}
			set{
				isReply = value;
			}
		}
		public DateTime PublishDate {
			get{
				return publishDate;
			}
			set{
				publishDate = value;
			}
		}	
    }
}
