/*
 * Holds just a group id, exposed through a plain read-write property with no checks.
 */
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Web;
using System.Web.Caching;

namespace Spaces
{
    public class UserGroup
    {
        #region private property
        private int groupID;
        #endregion
        
        #region public property
       
        public int GroupID
        {
            get { return groupID; }
            set { groupID = value; }
        }
        #endregion
    }
}
