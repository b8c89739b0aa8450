/*
 * Stores user links through the data provider (create, update, and delete by a list of ids). It
 * also offers in-memory helpers that filter, remove or find links in a list already loaded, such
 * as one from GetUserLinks.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Web;
using System.Web.Caching;
using Spaces;

namespace Spaces
{
    public static class UserLinks
    {
        public static int CreateUserLink(UserLink ul)
        {
            return SpacesDataProvider.Instance().CreateUserLink(ul);
        }

        public static int UpdateUserLink(UserLink ul)
        {
            return SpacesDataProvider.Instance().UpdateUserLink(ul);
        }

        public static void DelUserLinks(List<int> IDs)
        {
            SpacesDataProvider.Instance().DelUserLinks(IDs);
        }

        public static void DelUserLink(int ID)
        {
            // A single id is wrapped in a one-item list so that single deletion shares the batch
            // path.
            List<int> list = new List<int>();
            list.Add(ID);
            DelUserLinks(list);
        }

        public static List<UserLink> GetUserLinks(string account)
        {
            return SpacesDataProvider.Instance().GetUserLinks(account);
        }

        public static List<UserLink> GetLinks(List<UserLink> list, LinkType linkType)
        {
            // Builds a new list of the links with the given type, in their original order; the
            // input list is left unchanged.
            List<UserLink> links = new List<UserLink>();
            foreach (UserLink l in list)
            {
                if (l.LinkType == linkType) links.Add(l);
            }
            return links;
        }

        public static void Remove(List<UserLink> list, int linkID)
        {
            if (list == null) return;
            foreach (UserLink l in list)
            {
                if (l.LinkID == linkID)
                {
                    list.Remove(l);
                    // Returning right after Remove is required, because changing the list during
                    // foreach would make the loop's next step throw InvalidOperationException.
                    // Only the first link with the id is removed.
                    return;
                }
            }
        }

        public static UserLink FindLink(List<UserLink> list, int linkID)
        {
            if (list == null) return null;
            foreach (UserLink l in list)
            {
                if (l.LinkID == linkID) return l;
            }
            return null;
        }

    }

}
