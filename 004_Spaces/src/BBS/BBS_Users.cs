using Spaces;

namespace Spaces.BBS
{
	/// <summary>
	/// BBS_Users 的摘要说明
	/// </summary>
	public class BBS_Users
	{
		
		/// <summary>
		/// 获取一个论坛用户
		/// </summary>
		/// <param name="account"></param>
		/// <returns></returns>
		public static UserForumConfig GetUserForumConfig(string account)
		{
			// Each call asks SpacesDataProvider for a new data object, so this class never holds
			// forum data between calls.
			return SpacesDataProvider.Instance().Bbs_GetUserForumConfig(account);
		}
		/// <summary>
		/// 更新一个论坛用户
		/// </summary>
		/// <param name="ufc"></param>
		public static void Bbs_UpdateUserForumConfig(UserForumConfig ufc)
		{
			SpacesDataProvider.Instance().Bbs_UpdateUserForumConfig(ufc);
		}
		/// <summary>
		/// 增加论坛版主
		/// </summary>
		/// <param name="forumID"></param>
		/// <param name="account"></param>
		public static void Bbs_AddManage(int forumID, string account)
		{
			// Adds the account as a moderator of forumID; nothing here checks the id or duplicate
			// entries first.
			SpacesDataProvider.Instance().Bbs_AddManage(forumID,account);
		}
	}
}
