using System.Text.RegularExpressions;

namespace Spaces
{
    /// <summary>
    /// One rewrite rule of SiteUrls.config: a path matching the pattern is replaced by the vanity
    /// address, in which $1, $2... take the pattern's groups.
    /// </summary>
    public class ReWrittenUrl
    {
        private Regex pattern;
        private string vanity;

        public ReWrittenUrl(string name, string pattern, string vanity)
        {
            this.pattern = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            this.vanity = vanity;
        }

        public bool IsMatch(string path)
        {
            return pattern.IsMatch(path);
        }

        /// <summary>
        /// The request's query string ("?a=1", or empty) is kept after the vanity's own.
        /// </summary>
        public string Convert(string path, string queryString)
        {
            string newPath = pattern.Replace(path, vanity);
            if (queryString != null && queryString.Length > 1)
            {
                newPath += (newPath.IndexOf('?') < 0 ? "?" : "&") + queryString.TrimStart('?');
            }
            return newPath;
        }
    }
}
