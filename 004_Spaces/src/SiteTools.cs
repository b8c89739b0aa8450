/*
 * Static facade that passes site administration queries to SpacesDataProvider.Instance(). It
 * covers overall site status and paged lists of users or user configurations, selected either by
 * the filters in a PagedUser request or in alphabetical order. Each paged call returns one page
 * and sets totalRecords through the provider, so callers can work out page counts from it.
 */
using System.Collections.Generic;
using Spaces;

namespace Spaces
{
    public static class SiteTools
    {
        public static SiteStatus GetSiteStatus()
        {
            return SpacesDataProvider.Instance().GetSiteStatus();
        }

        public static List<User> GetUserPaged(PagedUser p, out int totalRecords)
        {
            return SpacesDataProvider.Instance().GetUserPaged(p, out totalRecords);
        }

        #region 获取用户配置分页列表
        /// <summary>
        /// 获取用户配置分页列表,可根据查询字段查询
        /// </summary>
        /// <param name="p"></param>
        /// <param name="totalRecords"></param>
        /// <returns></returns>
        public static List<UserConfig> GetUserConfigPaged(PagedUser p, out int totalRecords)
        {
            return SpacesDataProvider.Instance().GetUserConfigPaged(p, out totalRecords);
        }
        #endregion
        #region 按字母获取用户分页列表
        public static List<User> GetUserInAlphabetical(PagedUser p, out int totalRecords)
        {
            return SpacesDataProvider.Instance().GetUserInAlphabetical(p, out totalRecords);
        }

        public static List<UserConfig> GetUserConfigInAlphabetical(PagedUser p, out int totalRecords)
        {
            return SpacesDataProvider.Instance().GetUserConfigInAlphabetical(p, out totalRecords);
        }
        #endregion
    }
}
