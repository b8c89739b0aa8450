namespace Spaces.Blog
{
	/// <summary>
	/// 首页展示的类型
	/// </summary>
	public enum BlogCategoryType
	{
		/// <summary>
		/// 系统缺省值，为以后开放用户自定义类型使用
		/// </summary>
		LinkCollection = 0,
		/// <summary>
		/// Values run 0 to 7 without gaps; an unset default 0 means LinkCollection, not Undeclared.
		/// </summary>
		PostCollection = 1,
		StoryCollection = 2,
		ImageCollection = 3,
		ArchiveMonthCollection=4,
		FavoriteCollention=5,
		/// <summary>
		/// 好友圈子、里面存各个圈子有文章的用户和最新文章
		/// </summary>
		Global=6,
		Picked = 7,
		/// <summary>
		/// 未定义的类型
		/// </summary>
		Undeclared=999
	}
}
