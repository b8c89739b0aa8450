/*
 * Holds the values of one web request, read once in the constructor: ids, account, directory and
 * file names from the query string, the client address and an edit flag. Current returns the
 * instance stored in HttpContext.Items under SelroRelContext, or a new one when there is no
 * request. BlogID and Domain fill themselves on first read. Static helpers parse integers from the
 * query string and join posted form values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Collections.Specialized;


namespace Spaces
{
    public class SelroRelContext
    {
        private int userID;
        private HttpContext context;
        private string currentDirectory;
        private string account;
        private string fileName;
        private string domain;
        private int postID;
        private int blogID;
        private int directoryID;
        private int page;
        private int categoryID;
        private int fileID;
        private bool editMode;
        private string userIpAddress;

        #region Properties
        public int PostID
        {
            get { return postID; }
        }
        public int FileID
        {
            get { return fileID; }
        }
        public bool EditMode
        {
            get { return editMode; }
        }
        public int BlogID
        {
            get
            {
                // A missing or invalid BlogID (-1) is filled from the cached config of the
                // Account, and the result is kept in the field. With no account, or no config
                // found, it stays as parsed.
                if (blogID < 1 && account != string.Empty)
                {
                    UserConfig uc = Cacher.GetUserConfig(account);                   
                    if (uc != null)
                    {
                        blogID = uc.BlogID; 
                    }
                }
                return blogID;
            }
        }
        public int CategoryID
        {
            get { return categoryID; }
        }
        public string FileName
        {
            get { return fileName; }
        }

        public string Account
        {
            get { return account;}
        }
        public int Page
        {
            get { return page; }
        }
        public string CurrentDirectory
        {
            get { return currentDirectory; }
        }
        public int DirectoryID
        {
            get { return directoryID; }
        }

        public User User
        {
            get { return Users.GetCurrentUser(); }
        }

        public UserConfig UserConfig
        {
            get { return Users.GetCurrentUserConfig(); }
        }
        #endregion

        public string Domain
        {
            get
            {
                if (domain == null)
                    domain = SelroRelContext.Current.Context.Request.ServerVariables["HTTP_HOST"];

                return domain;
            }
        }
        public string UserIpAddress
        {
            get
            {
                return userIpAddress;
            }
        }

        private DateTime requestStartTime = DateTime.Now;

        #region Constructor functions

        // set by the GET params

        public SelroRelContext()
        {
            // The Page Context
            context = HttpContext.Current;
            
            // Outside a request every field keeps its default: strings stay null and ids stay 0,
            // not the -1 that GetIntFromQueryString would give.
            if (context == null) return;

            fileID = Utils.DecryptID(context.Request.QueryString["FileID"]);

            userID = GetIntFromQueryString(context, "UserID");

            currentDirectory = context.Request.QueryString["CurrentDirectory"];
            if (currentDirectory == null)
                currentDirectory = string.Empty;

            account = context.Request.QueryString["Account"];
            if (account == null)
                account = string.Empty;

            fileName = context.Request.QueryString["FileName"];
            if (fileName == null)
                fileName = string.Empty;

            blogID = GetIntFromQueryString(context, "BlogID");

            postID = GetIntFromQueryString(context, "PostID");

            page = GetIntFromQueryString(context, "Page");

            directoryID = Utils.DecryptID(context.Request.QueryString["DirectoryID"]);

            categoryID = GetIntFromQueryString(context, "CategoryID");

            if (directoryID == -1) directoryID = 0;

            // The X-Forwarded-For header takes priority; REMOTE_ADDR is used only when that header
            // is absent or empty.
            userIpAddress = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            if (userIpAddress == null || userIpAddress == string.Empty)
            {
                userIpAddress = context.Request.ServerVariables["REMOTE_ADDR"];
            }

            // Edit mode depends only on whether an owner key is present in the query string,
            // whatever its value.
            editMode = context.Request.QueryString["owner"] != null;
        }
        #endregion

        public static SelroRelContext Current
        {
            get
            {
                // With no request, a fresh instance is built on every read, so values are not
                // shared between calls.
                if (HttpContext.Current == null)
                    return new SelroRelContext();
                else
                    return (SelroRelContext)HttpContext.Current.Items["SelroRelContext"];
            }
        }

        public static string GetParamList(string fix)
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
                return string.Empty;

            NameValueCollection nvc = context.Request.Form;
            System.Text.StringBuilder strb = new System.Text.StringBuilder();
            // Joins the values of posted fields whose keys start with fix, separated by commas.
            // For example, fields chk1=3 and chk2=7 with fix chk give "3,7". A field posted
            // several times already comes back comma-joined from NameValueCollection.
            for (int i = 0; i < nvc.Count; i++)
            {
                if (nvc.GetKey(i).StartsWith(fix))
                    strb.AppendFormat("{0},", nvc[i]);
            }
            // Drops the trailing comma left by the loop; if nothing matches, an empty string is
            // returned.
            if (strb.Length > 0)
                strb.Remove(strb.Length - 1, 1);
            return strb.ToString();
        }

        public static int GetIntFromQueryString(HttpContext context, string key)
        {
            int ID = -1;
            string id = context.Request.QueryString[key];
            if (id == null)
                return ID;
            try
            {
                // Text from a # at index 1 or later is cut, so "12#top" gives 12. A value of "#5",
                // "abc" or an empty value fails conversion and leaves -1, as does a missing key.
                if (id.IndexOf("#") > 0) id = id.Substring(0, id.IndexOf("#"));
                ID = Convert.ToInt32(id);
            }
            catch
            {
            }
            return ID;
        }

        public static string GetApplicationName()
        {
            return GetApplicationName(HttpContext.Current);
        }

        public static string GetApplicationName(HttpContext context)
        {
            if (context == null) return "";
            string host = context.Request.Url.Host;
            string appPath = context.Request.ApplicationPath;
            // Returns the host plus the application path; host h under the root application gives
            // "h/".
            return host + appPath;
        }

        #region Accessor methods

        public HttpContext Context
        {
            // Without a captured context this returns a new HttpContext built with a null worker
            // request instead of null.
            get { return (context == null) ? new HttpContext(null) : context; }
        }
        public int UserID
        {
            get { return userID; }
        }


        #endregion
    }
}
