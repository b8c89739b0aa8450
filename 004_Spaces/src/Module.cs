/*
 * Describes one module by name, title and description, plus an EnableRemove flag, and offers three
 * constructors for setting them.
 */
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Web;
using System.Web.Caching;

namespace Spaces
{
    public class Module
    {

        #region private property
        private string name;
        private string description;
        private string title;
        #endregion

        #region public property
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public bool EnableRemove
        {
            get { return enableRemove; }
            set { enableRemove = value; }
        }
        /// <summary>
        /// The initializer makes EnableRemove true for the parameterless constructor as well; only
        /// the four-argument constructor can set it to false.
        /// </summary>
        private bool enableRemove = true;
        #endregion

        /// <summary>
        /// Sets all three strings and always leaves EnableRemove true, matching the field
        /// initializer.
        /// </summary>
        public Module(string _name, string _title, string des)
        {
            name = _name;
            title = _title;
            description = des;
            enableRemove = true;
        }

        /// <summary>
        /// Leaves the strings null and EnableRemove true.
        /// </summary>
        public Module()
        {
            
        }

        public Module(string _name, string _title, string des, bool _EnableRemove)
        {
            name = _name;
            title = _title;
            description = des;
            enableRemove = _EnableRemove;
        }

    }
}
