/*
 * Fixes the forum's message codes, post types and post statuses as integers that callers pass and
 * compare.
 */
namespace Spaces.BBS
{
	/// <summary>
	/// BBSEnum的摘要说明
	/// </summary>
	public enum BBSMessageType
	{
		NewTopicRedirect = 1,
		ReplyRedirect = 2,
		SettingsRedirect = 3,
		/// <summary>
		/// SystemErr is the only negative code.
		/// </summary>
		SystemErr = -1,
		Relogin = 4 ,
		NotTitle = 5
	}

	/// <summary>
	/// 贴子类型
	/// </summary>
	public enum BbsPostType
	{
		原创 = 0,
		转帖 = 1,
		灌水 = 2,
		求助 = 3,
		推荐 = 4,
		公告 = 5,
		注意 = 6,
		贴图 = 7,
		建议 = 8,
	}
	/// <summary>
	/// 帖子状态
	/// </summary>
	public enum BbsPostStatus
	{
		总固顶 = 1,
		固顶 = 2,
		精华贴 = 3,
		热门 = 4,
		开放主题 = 5,
		New = 6,
		Lock = 7
	}
}
