namespace Spaces
{
    /// <summary>
    /// Addresses of the post types that SiteUrls has no single method for.
    /// </summary>
    public static class BlogUrls
    {
        /// <summary>
        /// An article is addressed by the day it was written (the "ViewPost" address).
        /// </summary>
        public static string ArticleUrl(DayBook entry)
        {
            return Globals.GetSiteUrls().PostView(entry.DateAdded, entry.ID);
        }

        /// <summary>
        /// A message stands on the blog's home page of the current request's account.
        /// </summary>
        public static string MessageUrl(DayBook entry)
        {
            return string.Format("{0}#{1}", Globals.GetSiteUrls().BlogHome(SelroRelContext.Current.Account), entry.ID);
        }
    }
}
