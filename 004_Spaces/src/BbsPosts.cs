/*
 * Forwards forum operations on topics and posts to the object returned by
 * SpacesDataProvider.Instance() and adds no logic of its own. Paged reads take a BbsPostPaged
 * request and return the page, with a total count that the provider sets through the out
 * parameter. Writes create topics and replies, change a topic's status and delete topics or
 * replies.
 */
using System.Collections.Generic;
using System.Web.Caching;
using System.Xml.Serialization;
using System.Xml.XPath;
using Spaces;
using Spaces.BBS;

namespace Spaces
{
    public class BbsPosts
    {

        public static List<Spaces.BBS.Topic> Bbs_GetPostPaged(BbsPostPaged p, out int TotalRecords)
        {
            return SpacesDataProvider.Instance().Bbs_GetPostPaged(p, out TotalRecords);
        }

        public static List<Spaces.BBS.PostItem> Bbs_GetPostViewPaged(BbsPostPaged p, out int TotalRecords)
        {
            return SpacesDataProvider.Instance().Bbs_GetPostViewPaged(p,out TotalRecords);
        }

        public static void Bbs_AddReply(Spaces.BBS.PostItem p)
        {
            SpacesDataProvider.Instance().Bbs_AddReply(p);
        }

        /// <summary>
        /// 取得某帖子详细带回复的信息。只有帖子详细时才调用此方法，这样可以优化……
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isReply"></param>
        /// <returns></returns>
        public static PostItem bbs_GetPostItem(int id,bool isReply)
        {
            return SpacesDataProvider.Instance().bbs_GetPostItem(id,isReply); 
        }

        /// <summary>
        /// Returns whatever integer the provider's Bbs_CreateTopic yields for the new topic.
        /// </summary>
        public static int Bbs_CreateTopic(Topic t)
        {
            return SpacesDataProvider.Instance().Bbs_CreateTopic(t);
        }


        public static void Bbs_SetTopicStatus(int topicID,BbsPostStatus s)
        {
            SpacesDataProvider.Instance().Bbs_SetTopicStatus(topicID,s);
        }

        public static void Bbs_DelTopic(int id)
        {
            SpacesDataProvider.Instance().Bbs_DelTopic(id);
        }
        /// <summary>
        /// Forwards the id unchanged to the provider's Bbs_DelReply.
        /// </summary>
        public static void BBbs_DelReply(int  id)
        {
            SpacesDataProvider.Instance().Bbs_DelReply(id);
        }
    }
}
