using System;
using System.Xml.Serialization;
using System.Web;

namespace Spaces
{
    /// <summary>
    /// Holds the data that makes up a Directory
    /// </summary>
    [Serializable]
	public class UserDirectory
	{
		private int directoryID;
		private string account;
		private string directory;
		/// <summary>
		/// Refers to another directory's DirectoryID, which links directories into a tree.
		/// </summary>
		private int parentID;
		/// <summary>
		/// Resolves to Spaces.Attribute, the folder kind, not System.Attribute, because types in
		/// the enclosing namespace win over the using System import. Its default 0 is not a named
		/// member.
		/// </summary>
		private Attribute attribute;
		private string password;
		private string description;
		/// <summary>
		/// Kept as text such as 500M rather than a number, so any quota arithmetic has to parse it
		/// first.
		/// </summary>
		private string limits;
		private DateTime created;
		private DateTime updated;

        /// <summary>
        /// 目录ID
        /// </summary>
		public int DirectoryID
		{
			get { return directoryID; }
			set { directoryID = value; }
		}
        /// <summary>
        /// 帐户
        /// </summary>
		public string Account
		{
			get { return account; }
			set { account = value; }
		}
        /// <summary>
        /// 目录名
        /// </summary>
		public string Directory
		{
			get { return directory; }
			set { directory = value; }
		}
        /// <summary>
        /// 父目录ID
        /// </summary>
		public int ParentID
		{
			get { return parentID; }
			set { parentID = value; }
		}
        /// <summary>
        /// 属性
        /// </summary>
		public Attribute Attribute
		{
			get { return attribute; }
			set { attribute = value; }
		}

        /// <summary>
        /// 密码
        /// </summary>
		public string Password
		{
			get { return password; }
			set { password = value; }
		}
        /// <summary>
        /// 描述
        /// </summary>
		public string Description
		{
			get { return description; }
			set { description = value; }
		}
        /// <summary>
        /// 配额,如500M
        /// </summary>

		public string Limits
		{
			get { return limits; }
			set { limits = value; }
		}
        /// <summary>
        /// 创建时间
        /// </summary>
		public System.DateTime Created
		{
			get { return created; }
			set { created = value; }
		}
        /// <summary>
        /// 更新时间
        /// </summary>
		public System.DateTime Updated
		{
			get { return updated; }
			set { updated = value; }
		}
	}
}
