using System.Collections.Generic;

namespace Spaces.Blog
{
    /// <summary>
    /// A post with one page of its comments.
    /// </summary>
    public class BlogTopic
    {
        DayBook topic;
        List<DayBook> comments = new List<DayBook>();

        public DayBook Topic
        {
            get { return topic; }
            set { topic = value; }
        }
        public List<DayBook> Comments
        {
            get { return comments; }
            set { comments = value; }
        }
    }
}
