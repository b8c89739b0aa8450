using System;

namespace Spaces
{


    /// <summary>
    /// 用户夹,链接还是博客列表属性,默认文件夹
    /// </summary>
	[Serializable]
	public enum Attribute
	{
        /// <summary>
        /// 文件夹
        /// </summary>
		Default = 1,
		/// <summary>
		/// 相册属性
		/// </summary>
		Files = 2,
        /// <summary>
        /// 收藏
        /// </summary>
        Picture = 3,
        /// <summary>
        /// 播放列表
        /// </summary>
		Music = 4,
        /// <summary>
        /// 链接夹
        /// </summary>
		UrlAddress = 5,
        /// <summary>
        /// 友情站
        /// </summary>
        WebSite = 6,
        /// <summary>
        /// 系统文件夹
        /// </summary>
		System = 7
	}
	/// <summary>
	/// 文件属性
	/// </summary>
	[Serializable]
	[Flags]
	public enum FileAttribute
	{
        /// <summary>
        /// 正常
        /// </summary>
		Default = 1,
        /// <summary>
        /// 隐藏
        /// </summary>
        Hidden = Default | 2,
        /// <summary>
        /// 歌曲连接
        /// </summary>
        MusicLink = 4,
        /// <summary>
        /// 图片连接
        /// </summary>
        PictureLink = 5,
        /// <summary>
        /// 网页链接
        /// </summary>
		PageLink = 6,
        /// <summary>
        /// 只读
        /// </summary>
		ReadOnly = 7,
        /// <summary>
        /// 系统
        /// </summary>
		System = 8
	}

   

    /// <summary>
    /// 默认界面展示方式
    /// </summary>
	public enum DefaultPageType
	{
        /// <summary>
        /// 博客
        /// </summary>
		Blog = 1,
        /// <summary>
        /// 网盘
        /// </summary>
		Disk = 2,
        /// <summary>
        /// 自定义界面
        /// </summary>
		Costom = 3
	}

	/// <summary>
	/// Starts at 0, so an unset value reads as Link.
	/// </summary>
	public enum UserListTyle
	{
		Link = 0,
		Rss=1,
		Html=2
	}
    
	/// <summary>
	/// 链接表类型
	/// </summary>
	public enum LinkType
	{
		/// <summary>
		/// Starts at 1, so the default 0 is not a named member and an unset value can be told
		/// apart.
		/// </summary>
		Link = 1,
        Menu  = 2,
	}
	/// <summary>
	/// 好友类型
	/// </summary>
	public enum FriendType
	{
		Friend = 1,
		Other = 2,
		Blacklist = 3,
	}

	/// <summary>
	/// 贴子类型
	/// </summary>
	[Flags]
	public enum PostType
	{
		/// <summary>
		/// Flags: every member is a single bit, so members combine, e.g. BlogPost | Comment = 9.
		/// PingTrack (4) and Comment (8) are listed out of numeric order.
		/// </summary>
		BlogPost = 1,
		Article = 2,
		Comment = 8,
		PingTrack = 4,
		/// <summary>
		/// Undeclared is 0, meaning no bits set, so testing any value against it with &amp; always
		/// gives zero.
		/// </summary>
		Message = 16,
		/// <summary>
		/// 好友博客
		/// </summary>
		FriendBlog = 32,
		/// <summary>
		/// 分享,包括公开的日记,心情
		/// </summary>
		Share = 64,
		/// <summary>
		/// 未定义的贴子类型,当贴子类型无定义时,可使用本类型
		/// </summary>
		Undeclared = 0
	}
	/// <summary>
	/// 标签所属的类型
	/// </summary>
	public enum TagType
	{
		Post = 1
	}
	/// <summary>
	/// 过滤词的检查范围
	/// </summary>
	public enum CheckType
	{
	}
	/// <summary>
	/// 属性
	/// </summary>
	public enum Gender
	{
		/// <summary>
		/// None is the default of an unset Gender.
		/// </summary>
		None = 0,
		Male = 1,
		Female = 2
	}
	/// <summary>
	/// 正则表达式
	/// </summary>
	public struct RegExp
	{
		/// <summary>
		/// 非数字
		/// </summary>
		public const string NOT_NUMBER = "\\D";
		/// <summary>
		/// 是数字
		/// </summary>
		public const string IS_NUMBER = "\\d";
		/// <summary>
		/// 是否是正整数
		/// </summary>
		public const string IS_PLUSNUMBER = @"^[0-9]{1,}$";
		/// <summary>
		/// 是否是手机号
		/// </summary>
		public const string IS_MOBILEPHONE = @"^13[0-9]{9}$";
		/// <summary>
		/// 是否是正确的邮箱格式
		/// </summary>
		public const string IS_EMAIL = @"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";
		/// <summary>
		/// 是否是数字和字母
		/// </summary>
		public const string IS_NUMBER_LETTER = @"^[0-9a-zA-Z]+$";
	}
	/// <summary>
	/// 缓存的配置信息
	/// </summary>
	public struct CachedSpacesConfigData
	{
        /// <summary>
        /// 数据供给类型名称
        /// </summary>
		public string ProviderTypeName;
        /// <summary>
        /// 数据库拥有者
        /// </summary>
		public string DatabaseOwner;
        /// <summary>
        /// 数据连接字符串
        /// </summary>
		public string ConnectionString;
	}
}
