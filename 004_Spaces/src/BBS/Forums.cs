/*
 * Serves the forum tree from one flat list of Forum records held in the web cache. GetCacheForums
 * loads that list from the data provider when the cache has none and stores it again, and every
 * lookup here reads from it. A group is built from the record whose ID matches, plus every record
 * whose ParentID points to it. Records with ParentID 0 are treated as the top-level groups.
 * ClearCacheForums drops the entry, so the next read reloads the list.
 */
using System.Collections.Generic;

namespace Spaces.BBS
{
    public static class Forums
    {
        /// <summary>
        /// This is a single cache entry shared by all callers, because the key is constant and not
        /// built per blog or per user.
        /// </summary>
        static string key = "myblog_BBS_Forums";

        public static void ClearCacheForums()
        {
            SelroRelContext.Current.Context.Cache.Remove(key);
        }

        private static List<Forum> GetCacheForums()
        {
            // The as-cast gives null both when the entry is missing and when it holds some other
            // type, and either case triggers a reload.
            List<Forum> list = SelroRelContext.Current.Context.Cache[key] as List<Forum>;
            if (list == null)
            {
                list = SpacesDataProvider.Instance().Bbs_GetForums(0);
                Cacher.CacherCache(key, list, Cacher.CacheTime.Short);
            }
            return list;
        }

        /// <summary>
        /// 通过一个Forum的容器ID,得到内含的Forum
        /// </summary>
        /// <param name="groupID"></param>
        /// <returns></returns>
        public static ForumGroup GetForumGroup(int groupID)
        {
            List<Forum> list = GetCacheForums();
            ForumGroup group = new ForumGroup();
            foreach (Forum f in list)
            {
                // If no record has this ID, the group keeps default header values but still
                // collects children. If several records match, the last one wins.
                if (f.ID == groupID)
                {
                    group.Description = f.Description;
                    group.ID = f.ID;
                    group.Name = f.Name;
                    group.SortOrder = f.SortOrder;
                }
            }

            // Child forums keep the cached list order.
            foreach (Forum f in list)
            {
                if (f.ParentID == groupID)
                {
                    group.Forums.Add(f);
                }
            }
            return group;
        }

        /// <summary>
        /// 得到所有的组
        /// </summary>
        /// <returns></returns>
        public static List<ForumGroup> GetForumGroups()
        {
            List<ForumGroup> groups = new List<ForumGroup>();

            List<Forum> list = GetCacheForums();
            foreach (Forum f in list)
            {
                // Each group is built from the list already read, so the cache is read once per
                // call rather than once per group.
                if (f.ParentID == 0)
                    groups.Add(GetForumGroup(list,f.ID));
            }

            return groups;
        }

        /// <summary>
        /// 得到一个指定的论坛
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static Forum GetForum(int ID)
        {
            List<Forum> list = GetCacheForums();
            foreach (Forum f in list)
            {
                // This is a linear scan that returns the first match, or null below when no record
                // has the ID.
                if (f.ID == ID)
                    return f;
            }
            return null;
        }

        /// <summary>
        /// 根据list得到ForumGroup;
        /// </summary>
        /// <param name="list"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static ForumGroup GetForumGroup(List<Forum> list, int ID)
        {
            ForumGroup group = new ForumGroup();
            foreach (Forum f in list)
            {
                if (f.ID == ID)
                {
                    group.Description = f.Description;
                    group.ID = f.ID;
                    group.Name = f.Name;
                    group.SortOrder = f.SortOrder;                    
                }
            }

            foreach (Forum f in list)
            {
                if (f.ParentID == ID)
                {
                    group.Forums.Add(f);
                }
            }
            return group;
        }
    }
}
