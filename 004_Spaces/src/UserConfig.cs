/*
 * Holds one user's space settings: feature switches, display counts, theme and language, account
 * and blog identity, and the page layout. Scalar settings are plain fields. The music box, default
 * album, links, newest comments and blog categories are loaded on first read from RootDirID,
 * Account or BlogID and then kept for the life of the object, so those IDs must be set before the
 * first read. The layout is stored as a byte array: SerializeLayout writes it with
 * BinaryFormatter, and DeserializeLayout reads it back through LayoutBinder, which limits which
 * types may be created.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Runtime.Serialization;
using Spaces.Blog;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Spaces
{

    /// <summary>
    /// Summary description for UserConfig.
    /// </summary>
    public class UserConfig
    {
        #region Properties

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        string avatarImage = string.Empty;

        public string AvatarImage
        {
            get { return avatarImage; }
            set { avatarImage = value; }
        }

        /// <summary>
        /// Both the blog and disk features default to on until set otherwise.
        /// </summary>
        bool enableBlog = true;

        public bool EnableBlog
        {
            get { return enableBlog; }
            set { enableBlog = value; }
        }

        bool enableDisk = true;

        public bool EnableDisk
        {
            get { return enableDisk; }
            set { enableDisk = value; }
        }

        string description;

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        int pictureID;

        public int PictureID
        {
            get { return pictureID; }
            set { pictureID = value; }
        }

        int showCommentCount;

        public int ShowCommentCount
        {
            get { return showCommentCount; }
            set { showCommentCount = value; }
        }
        int showPostCount;

        public int ShowPostCount
        {
            get { return showPostCount; }
            set { showPostCount = value; }
        }

        List<UserFile> musicBox;

        public List<UserFile> MusicBox
        {
            get
            {
                // Loaded once from RootDirID. There is no setter, so the list cannot be reset, and
                // a later change of RootDirID does not reload it.
                if (musicBox == null)
                {
                    musicBox = Files.GetMusicFiles(Files.GetMusicBox(this.rootDirID));
                }
                return musicBox;
            }
        }

        List<UserFile> defaultAlbum;

        public List<UserFile> DefaultAlbum
        {
            get
            {
                // Same lazy rule as MusicBox: the first read fixes the album for this object.
                if (defaultAlbum == null)
                {
                    defaultAlbum = Files.GetPictrues(Files.GetDefaultAlbum(this.rootDirID));
                }
                return defaultAlbum;
            }
        }

        List<UserLink> links;

        public List<UserLink> Links
        {
            get 
            {
                if (links == null)
                {
                    // Loaded by Account on first read. Assigning null through the setter forces a
                    // reload on the next read.
                    links = UserLinks.GetUserLinks(account);
                }
                return links; 
            }
            set { links = value; }
        }

        List<DayBook> newComments;

        public List<DayBook> NewComments
        {
            get
            {
                if (newComments == null)
                {
                    // Runs one query for this blog's feedback using the constructor values 0, 1
                    // and 10. The out total it returns is not kept.
                    PagedFeedBack p = new PagedFeedBack(0, 1, 10);
                    p.BlogID = blogID;
                    int totalRecords = 0;
                    newComments = Blogs.GetAllPagedFeedBack(p, out totalRecords);
                }
                return newComments;
            }
            set { newComments = value; }
        }

        List<Spaces.Blog.BlogCategory> blogCategories;

        public List<Spaces.Blog.BlogCategory> BlogCategories
        {
            get
            {
                if (blogCategories == null)
                {
                    // Keyed by blogID, so BlogID must be set before this first read. Setting null
                    // makes the next read reload.
                    blogCategories = Spaces.BlogCategories.GetBlogCategoryByBlogID(blogID);
                }
                return blogCategories;
            }
            set { blogCategories = value; }
        }

        /// <summary>
        /// RootDirID
        /// </summary>
        int rootDirID;

        public int RootDirID
        {
            get { return rootDirID; }
            set { rootDirID = value; }
        }

        /// <summary>
        /// theme
        /// </summary>
        string theme = "default";

        /// <summary>
        /// language
        /// </summary>
        string language = "zh-CN";

        /// <summary>
        /// theme
        /// </summary>
        public string Theme
        {
            get { return theme; }
            set { theme = value; }
        }

        /// <summary>
        /// language
        /// </summary>
        public string Language
        {
            get { return language; }
            set { language = value; }
        }

        /// <summary>
        /// redircet url
        /// </summary>
        string redirectURL;

        /// <summary>
        /// redirectURL
        /// </summary>
        public string RedirectURL
        {
            get { return redirectURL; }
            set { redirectURL = value; }
        }

        /// <summary>
        /// default home page
        /// </summary>
        string defaultPage;

        /// <summary>
        /// title
        /// </summary>
        string title;

        /// <summary>
        /// default page
        /// </summary>
        public string DefaultPage
        {
            get { return defaultPage; }
            set { defaultPage = value; }
        }

        /// <summary>
        /// title
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// account
        /// </summary>
        string account;

        /// <summary>
        /// account
        /// </summary>
        public string Account
        {
            get { return account; }
            set { account = value; }
        }

        /// <summary>
        /// guest limits
        /// </summary>
        string guestLimits = "LR";

        /// <summary>
        /// guestLimits
        /// </summary>
        public string GuestLimits
        {
            get { return guestLimits; }
            set { guestLimits = value; }
        }

        /// <summary>
        /// total size
        /// </summary>
        int totalSize;

        /// <summary>
        /// total size
        /// </summary>
        public int TotalSize
        {
            get { return totalSize; }
            set { totalSize = value; }
        }

        /// <summary>
        /// encoding
        /// </summary>
        int encoding = 936;

        /// <summary>
        /// encoding
        /// </summary>
        public int Encoding
        {
            get { return encoding; }
            set { encoding = value; }
        }

        /// <summary>
        /// active
        /// </summary>
        int active;

        /// <summary>
        /// active
        /// </summary>
        public int Active
        {
            get { return active; }
            set { active = value; }
        }

        /// <summary>
        /// server
        /// </summary>
        string server;

        /// <summary>
        /// server
        /// </summary>
        public string Server
        {
            get { return server; }
            set { server = value; }
        }

        string groupName;

        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        int groupID;

        public int GroupID
        {
            get { return groupID; }
            set { groupID = value; }
        }

        /// <summary>
        /// created
        /// </summary>
        DateTime created;

        /// <summary>
        /// created
        /// </summary>
        public DateTime Created
        {
            get { return created; }
            set { created = value; }
        }

        /// <summary>
        /// blog id
        /// </summary>
        int blogID;

        /// <summary>
        /// blog id
        /// </summary>
        public int BlogID
        {
            get { return blogID; }
            set { blogID = value; }
        }

        /// <summary>
        /// 用户自定义的版面及主题
        /// </summary>
        UserLayout layout;

        /// <summary>
        /// 用户自定义的版面及主题
        /// </summary>
        public UserLayout Layout
        {
            // Null until it is assigned or filled by DeserializeLayout. SerializeLayout writes
            // whatever this holds.
            get { return layout; }
            set { layout = value; }
        }
        #endregion

        #region Extenal Methods

        /// <summary>
        /// 序列化用户的版面布局
        /// </summary>
        /// <returns></returns>
        public byte[] SerializeLayout()
        {
            // Serializes the whole layout graph, rows and cells included, into memory, then
            // rewinds and copies every byte out. The array is sized to the stream length, so one
            // Read on the MemoryStream fills it.
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();

            formatter.Serialize(stream, layout);
            stream.Position = 0;
            byte[] serialized = new byte[stream.Length];
            stream.Read(serialized, 0, serialized.Length);
            stream.Close();
            return serialized;
        }

        /// <summary>
        /// 将二进制转换成用户的版面布局
        /// </summary>
        /// <param name="serialized"></param>
        public void DeserializeLayout(byte[] serialized)
        {
            // An empty array leaves the current layout unchanged. This length check is outside the
            // try, so a null array throws to the caller.
            if (serialized.Length == 0)
                return;
            // Any failure is swallowed and the previous layout stays. That covers a type the
            // binder rejects, a corrupt stream and a result that is not a UserLayout.
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // The binder must be set before Deserialize, so that LayoutBinder checks every
                // type name in the data before an object of that type is made.
                formatter.Binder = new LayoutBinder();
                MemoryStream workStream = new MemoryStream();

                // Write the serialized data to the stream.
                workStream.Write(serialized, 0, serialized.Length);
                // Rewind after writing; otherwise Deserialize would start at the end and find no
                // data.
                workStream.Position = 0;

                // Deserialize the data
                // and typecast it to a UserLayout object.
                layout = (UserLayout)formatter.Deserialize(workStream);

                workStream.Close();
            }
            catch
            {
            }
        }
        #endregion
    }

    /// <summary>
    /// Limits layout deserialization to the program's own types and lists of them.
    /// </summary>
    internal sealed class LayoutBinder : SerializationBinder
    {
        /// <summary>
        /// Resolves each type name found in the stream. Names from the assembly that defines
        /// UserLayout are looked up there. Other assemblies are accepted only for generic List
        /// names, which are resolved by full assembly-qualified name. A name that does not resolve,
        /// or whose type fails IsAllowed, throws SerializationException, which DeserializeLayout
        /// catches.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Assembly own = typeof(UserLayout).Assembly;
            // Only the simple name is compared, so a different version or key of an assembly with
            // the same name still matches.
            string simpleName = new AssemblyName(assemblyName).Name;
            Type type = null;

            if (simpleName == own.GetName().Name)
                type = own.GetType(typeName, false);
            else if (typeName.StartsWith("System.Collections.Generic.List`1[["))
                type = Type.GetType(typeName + ", " + assemblyName, false);

            if (type == null || !IsAllowed(type, own))
                throw new SerializationException("Type not allowed: " + typeName);
            return type;
        }

        /// <summary>
        /// Allowed types are any type from the program's own assembly, a List&lt;T&gt; whose
        /// element is allowed (checked recursively), and primitives or string. For example,
        /// List&lt;ThemeRow&gt; passes because ThemeRow is in the own assembly, while
        /// List&lt;DateTime&gt; fails because DateTime is neither primitive nor string.
        /// </summary>
        private static bool IsAllowed(Type type, Assembly own)
        {
            if (type.Assembly == own)
                return true;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsAllowed(type.GetGenericArguments()[0], own);
            return type.IsPrimitive || type == typeof(string);
        }
    }
}
