/*
 * Forwards creation of a blog link to the data provider and returns its integer result.
 */
using System.Web;
using System.Web.Caching;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace Spaces
{
    public class Links
    {
        public static int CreateLink(Spaces.Blog.Link l)
        {
            return SpacesDataProvider.Instance().CreateLink(l);
        }
    }
}
