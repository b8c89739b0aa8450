/*
 * A tag name paired with its reference count, the item type of the lists returned by
 * Blogs.GetTagTop and GetSiteTagTop. Both fields are plain get-set values.
 */
namespace Spaces
{
    public class TagItem
    {
        private string tagName;
        private int refCount;

        public string TagName
        {
            get
            {
                return this.tagName;
            }
            set
            {
                this.tagName = value;
            }
        }

        public int RefCount
        {
            get
            {
                return this.refCount;
            }
            set
            {
                this.refCount = value;
            }
        }
    }
}
