using System;
using System.Collections.Specialized;
using System.Web;
using System.Xml;
using System.Web.Caching;

namespace Spaces
{
	/// <summary>
	/// Manages navigation urls (and reverse urls)
	/// Parses SiteUrls.config in the site files folder
	/// </summary>
	public class SiteUrls
	{
		private NameValueCollection paths;
		private NameValueCollection reversePaths;
		private bool enableWaitPage;
		private System.Collections.ArrayList reWrittenUrls;

		private HttpContext Context=HttpContext.Current;

		private string siteUrlsXmlFile = "SiteUrls.config";
		public SiteUrls() {

			

			string SiteUrlsCache = "SiteUrls";

			Config config = Config.GetConfig();
			siteUrlsXmlFile = config.SiteFilesPath + siteUrlsXmlFile;

			string configFile = "";
			
			configFile = HttpContext.Current.Server.MapPath(Globals.ApplicationPath + siteUrlsXmlFile);
			
			paths = new NameValueCollection();
			reversePaths = new NameValueCollection();
			reWrittenUrls = new System.Collections.ArrayList();

			XmlDocument xml = new XmlDocument();
			// The constructor must run inside a request, because MapPath goes through
			// HttpContext.Current.Server.
			xml.Load(configFile);

			XmlNode siteUrls = xml.SelectSingleNode("urls");
			foreach (XmlNode node in siteUrls.ChildNodes) {
				if (node.NodeType != XmlNodeType.Comment) {
					string name = node.Attributes["name"].Value;
					// "^" in the file stands for "&", since a bare "&" would have to be escaped
					// inside an XML attribute. Forward paths are stored with the application path
					// already prefixed.
					string address = ResolveUrl(node.Attributes["path"].Value.Replace("^", "&"));
					// NameValueCollection keeps duplicates: if a name appears twice, the indexer
					// returns both values joined by a comma, and that joined string becomes the
					// format.
					paths.Add(name, address);

					// Reverse lookups are keyed by the raw path from the file, before the
					// application path is prefixed, so callers must look them up with unprefixed
					// paths.
					reversePaths.Add(node.Attributes["path"].Value.Replace("^", "&"), name);

					// Modrewrite stuff
					XmlAttribute vanity = node.Attributes["vanity"];
					XmlAttribute pattern = node.Attributes["pattern"];
					// A rewrite entry is made only when both vanity and pattern are present;
					// either one alone is ignored.
					if (vanity != null && pattern != null) {
						string pttrn = pattern.Value;
						string vnty = vanity.Value.Replace("^", "&");
						reWrittenUrls.Add(new ReWrittenUrl(name, pttrn, vnty));
					}
				}
			}
			{


				CacheDependency dep = new CacheDependency(configFile);
				// The instance caches itself under "SiteUrls" with no time expiry; it leaves the
				// cache only when SiteUrls.config changes or the cache evicts it.
				HttpRuntime.Cache.Insert(SiteUrlsCache, this, dep, DateTime.MaxValue, TimeSpan.Zero);
			}
		}

		#region Unique Urls

		public string HomePage(){
			return paths["HomePage"].ToString();
		}


		public string UpdateFile(string account,int fileID){
			// A missing name yields null, and string.Format then throws. File, folder and
			// directory ids go through Utils.EncryptID, while page, category and post ids are
			// formatted as plain numbers.
			return string.Format(paths["UpdateFile"],account,Utils.EncryptID(fileID));
		}
		/// <summary>
		/// Returns music box by account
		/// </summary>
		/// <param name="account">The user account</param>
		/// <returns>url</returns>
		public string MusicBox(string account) {
			return string.Format(paths["MusicBox"].ToString(),account);
		}
		/// <summary>
		/// Returns Photoalbum
		/// </summary>
		/// <param name="account">The user account</param>
		/// <returns>url</returns>
		public string Album2(string account,int folderID){
			return string.Format(paths["Album2"].ToString(),account,Utils.EncryptID(folderID));
		}
		/// <summary>
		/// Returns Photoalbum
		/// </summary>
		/// <param name="account">The user account</param>
		/// <returns>url</returns>
		public string Album(string account) {
			return string.Format(paths["Album"].ToString(),account);
		}
		/// <summary>
		/// Returns Manage area url.
		/// </summary>
		/// <returns>url</returns>
		public string Manage() {
			return paths["Manage"].ToString();
		}

		/// <summary>
		/// Returns help url.
		/// </summary>
		/// <returns>url</returns>
		public string Help() {
			return paths["Help"].ToString();
		}

		/// <summary>
		/// Returns register page url.
		/// </summary>
		/// <returns>url</returns>
		public string Register() {
			return paths["Register"].ToString();
		}
		/// <summary>
		/// Returns editmode url.
		/// </summary>
		/// <param name="account">Account of blog to edit</param>
		/// <returns>url</returns>
		public string EditMode(string account) {
			// The second placeholder is always filled with "1".
			return string.Format(paths["EditMode"].ToString(),account,"1");
		}
		/// <summary>
		/// Returns PostBlog url.
		/// </summary>
		/// <returns>url</returns>
		public string BlogPost() {
			return paths["BlogPost"].ToString();
		}

		public string Default(string account)
		{
			return string.Format(paths["Default"],account);
		}
		#endregion


		#region Urls with single parameter
		/// <summary>
		/// Returns blog home expects account.
		/// </summary>
		/// <param name="account">Username</param>
		/// <returns>url</returns>
		public string BlogHome(string account) {
			return string.Format(paths["BlogHome"], account);
		}

		/// <summary>
		/// Returns login url.
		/// </summary>
		/// <returns></returns>
		public string Login() {
			return paths["Login"].ToString();
		}

		/// <summary>
		/// Returns logout url.
		/// </summary>
		/// <returns></returns>
		public string Logout() {
			return paths["Logout"].ToString();
		}
		#endregion


		#region Urls with two parameters
		/// <summary>
		/// Returns blog page.
		/// </summary>
		/// <param name="account">Account</param>
		/// <param name="page">Page number</param>
		/// <returns>url</returns>
		public string BlogPage(string account, int page) {
			return string.Format(paths["BlogPage"], account, page);
		}
		#endregion

		#region Urls with three parameters

		/// <summary>
		/// Returns account url
		/// </summary>
		/// <param name="path">The path</param>
		/// <returns>Url.</returns>
		public string Account(string path) {
			return string.Format(paths["Account"], path);
		}

		/// <summary>
		/// Returns blog category.
		/// </summary>
		/// <param name="account">Account</param>
		/// <param name="categoryID">Category ID</param>
		/// <returns>url</returns>
		public string BlogCategory(string account, int categoryID) {
			return string.Format(paths["BlogCategory"], account, categoryID);
		}

		
		/// <summary>
		/// Returns blog category page.
		/// </summary>
		/// <param name="account">Account</param>
		/// <param name="categoryID">Category ID</param>
		/// <param name="page">Page</param>
		/// <returns>url</returns>
		public string BlogCategoryPage(string account, int categoryID, int page) {
			return string.Format(paths["BlogCategoryPage"], account, categoryID, page);
		}
		#endregion

		#region Disk

		
		public string DiskHome(string account){
			return string.Format(paths["DiskHome"],account);
		}

		public string UserDisk(string account,int directoryID){
			return string.Format(paths["UserDisk"],account,Utils.EncryptID(directoryID));
		}

		public string GoDirectory(string account,int directoryID)
		{
			return string.Format(paths["GoDirectory"],account,Utils.EncryptID(directoryID));
		}


		#endregion


		#region Rss

		/// <summary>
		/// Returns blog post view url.
		/// </summary>
		/// <param name="account">Username</param>
		/// <param name="postID">Post ID</param>
		/// <returns>url</returns>
		public string BlogView(string account,int postID){
			return string.Format(paths["BlogView"],account,postID);
		}

		#endregion



		#region	new url fashions
		public string PlayMP3(string account,int fileID)
		{
			return string.Format(paths["PlayMP3"],account,Utils.EncryptID(fileID));
		}

		public string DownloadPage(string account,int fileID)
		{
			// Lookups in NameValueCollection ignore case by default, so "download" still matches a
			// "Download" entry.
			return string.Format(paths["download"],account,Utils.EncryptID(fileID));
		}

		public string EditDoc(string account,int fileID)
		{
			return string.Format(paths["EditDoc"],account,Utils.EncryptID(fileID));
		}

		public string ReadPage(string account,int fileID)
		{
			return string.Format(paths["ReadPage"],account,Utils.EncryptID(fileID));
		}

		public string PlayFlash(string account,int fileID)
		{
			return string.Format(paths["PlayFlash"],account,Utils.EncryptID(fileID));
		}

		public string FileKey(string account,int fileID)
		{
			return string.Format(paths["FileKey"],account,Utils.EncryptID(fileID));
		}

		public string Operation(string account,int directoryID)
		{
			return string.Format(paths["Operation"],account,Utils.EncryptID(directoryID));
		}

		public string DelFolder(string account,int directoryID)
		{
			return string.Format(paths["DelFolder"],account,Utils.EncryptID(directoryID));
		}

		public string SetFolder(string account,int directoryID)
		{
			return string.Format(paths["SetFolder"],account,Utils.EncryptID(directoryID));
		}


		public string PostView(DateTime dt,int postID)
		{
			// Splits the date into year, month and day, so the "ViewPost" format takes four
			// placeholders: {0} year, {1} month, {2} day, {3} post id.
			return PostView(dt.Year,dt.Month,dt.Day,postID);
		}

		public string PostView(int year,int month,int day,int postID)
		{
			return string.Format(paths["ViewPost"],year,month,day,postID);
		}


		#endregion

		#region tag

		public string TagPage(string account,string tag)
		{
			return string.Format(paths["TagPage"],account,tag);
		}

		


		public string TagPage2(string account,string tag,int page)
		{
			return string.Format(paths["TagPage2"],account,tag,page);
		}
		#endregion

		/// <summary>
		/// Returns an absolute path (including HttpRequest.ApplicationPath).
		/// </summary>
		/// <param name="path">Path to parse, use ^ if path contains &, because & will be converted to &amp;</param>
		/// <returns>A resolved url</returns>
		private static string ResolveUrl(string path) {
			// Plain concatenation, so the configured path must supply its own leading separator.
			if (Globals.ApplicationPath.Length > 0) {
				return Globals.ApplicationPath + path;
			}
			return path;
		}

		/// <summary>
		/// Remove parameters from the querystring.
		/// </summary>
		/// <param name="url">Url to parse</param>
		/// <returns>Url without querystring</returns>
		public static string RemoveParameters(string url) {
			if (url == null) {
				return string.Empty;
			}

			int index = url.IndexOf("?");
			// Uses index > 0 rather than >= 0, so a url that starts with "?" comes back unchanged.
			// Example: "/a/b.aspx?x=1" gives "/a/b.aspx".
			if (index > 0) {
				return url.Substring(0, index);
			}
			return url;
		}

		/// <summary>
		/// Extracts the query params from the specified url.
		/// </summary>
		/// <param name="url">The URL.</param>
		/// <returns>Http querystring</returns>
		private static NameValueCollection ExtractQueryParams(string url) {
			int index = url.IndexOf("?");
			NameValueCollection nv = new NameValueCollection();

			if (index > 0) {
				string queryParams = url.Substring(index + 1);
				// Values are not URL-decoded. "p?a=1&b" gives a="1" and b="". In "a=b=c" only "b"
				// is kept, because anything after a second "=" is dropped.
				string[] param = queryParams.Split('&');
				for (int i = 0; i < param.Length; i++) {
					string[] pair = param[i].Split('=');
					string name = pair[0];
					string value = string.Empty;
					if (pair.Length > 1) {
						value = pair[1];
					}
					nv.Add(name, value);
				}
			}
			return nv;
		}

		/// <summary>
		/// Formats an url with parameters.
		/// </summary>
		/// <param name="url">Basic url</param>
		/// <param name="parameters">Parameters in one string</param>
		/// <returns>Full url with parameters</returns>
		public static string FormatUrlWithParameters(string url, string parameters) {
			if (url == null) {
				return string.Empty;
			}

			// parameters must not be null. An empty string leaves the url unchanged, and "p" with
			// "a=1" gives "p?a=1".
			if (parameters.Length > 0) {
				url = url + "?" + parameters;
			}
			return url;
		}
		#region Getter/setters

		/// <summary>
		/// Gets a value indicating whether the wait page is enabled; always <c>true</c>.
		/// </summary>
		public bool EnableWaitPage {
			get { 
				return true; 
			}
			set { 
				enableWaitPage = value; 
			}
		}

		/// <summary>
		/// Gets reverse paths.
		/// </summary>
		public NameValueCollection ReversePaths {
			get {
				return reversePaths;
			}
		}

		/// <summary>
		/// Gets all rewritten urls.
		/// </summary>
		/// <value>The rewritten urls.</value>
		public System.Collections.ArrayList ReWrittenUrls {
			get { 
				return reWrittenUrls; 
			}
		}
		#endregion
	}
}
