/*
 * Loads localized text from per-language XML files in which each non-comment child of a root
 * element becomes one entry. Messages and Text each read one file in their constructor into a
 * dictionary keyed by id or name. ResourceManager builds a Hashtable per call from Messages.xml or
 * Resources.xml under a language folder. Resources hands out Text objects stored in the ASP.NET
 * runtime cache under a per-language key, and keeps a static map of supported languages read from
 * language.xml under a shared lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Caching;
using System.Xml;

namespace LanguagePack
{
    /// <summary>
    /// Holds the messages of one language file keyed by numeric id; the file is read once by the
    /// constructor and the indexer never reloads it.
    /// </summary>
    public class Messages
    {
        private string _language;
        private Dictionary<int, Message> textDict;
        private string sourceFilePath;

        public Messages(string language, string filePath)
        {
            _language = language;
            sourceFilePath = filePath;
            textDict = new Dictionary<int, Message>();
            // Loading runs before the constructor returns, so a missing or unparsable file makes
            // construction itself throw.
            LoadMessages();
        }

        private void LoadMessages()
        {
            XmlDocument doc = new XmlDocument();
            // With a null resolver the loader does not fetch external DTDs or entities referenced
            // by the file.
            doc.XmlResolver = null;
            try
            {
                doc.Load(sourceFilePath);
            }
            catch
            {
                // Any load failure, including malformed XML and not only a missing file, is
                // reported with the same "is missing" text, and the original exception is dropped.
                throw new ApplicationException(string.Format("{0} is missing!", sourceFilePath));
            }
            Message msg;
            // SelectSingleNode returns null when there is no top-level element named root, so such
            // a file throws NullReferenceException here.
            foreach (XmlNode node in doc.SelectSingleNode("root").ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Comment)
                {
                    msg = new Message(node);
                    // Indexer assignment lets a repeated id replace the earlier entry instead of
                    // throwing; for ids 3, 5, 3 the dictionary ends with two entries and the
                    // second 3 wins.
                    textDict[msg.MessageID] = msg;
                }
            }
        }

        public string SourceFilePath
        {
            get { return sourceFilePath; }
        }

        public Message this[int index]
        {
            get
            {
                // An unknown id throws instead of returning null, so callers may only ask for ids
                // present in the file.
                if (!textDict.ContainsKey(index))
                {
                    throw new ApplicationException(string.Format("{0} is missing! Language:{1}", index, _language));
                }
                return textDict[index];
            }
        }

        public string Language
        {
            get { return _language; }
        }
    }

    /// <summary>
    /// One entry parsed from an XML node: an integer id attribute and title and body child elements
    /// are required, otherwise the constructor throws FormatException or, for an absent attribute
    /// or child, NullReferenceException.
    /// </summary>
    public class Message
    {
        string title, body;
        /// <summary>
        /// -1 is only an initial value; the sole constructor overwrites it or throws.
        /// </summary>
        int messageID = -1;

        public Message(XmlNode node)
        {
            messageID = int.Parse(node.Attributes["id"].Value);
            title = node.SelectSingleNode("title").InnerText;
            body = node.SelectSingleNode("body").InnerText;
        }

        public int MessageID
        {
            get { return messageID; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Body
        {
            get { return body; }
            set { body = value; }
        }
    }

    /// <summary>
    /// Static loaders that turn one language's XML file into a Hashtable; an unreadable data file
    /// leaves the table empty or unchanged rather than raising an error.
    /// </summary>
    public class ResourceManager
    {
        public static Hashtable GetMessage(string rootPath, string language)
        {
            return GetResource(rootPath, ResourceManagerType.Message, language);
        }

        public static Hashtable GetString(string rootPath, string language)
        {
            return GetResource(rootPath, ResourceManagerType.String, language);
        }

        /// <summary>
        /// Maps each entry's name attribute to its key attribute; NameValueCollection.Add appends,
        /// so a repeated name keeps both keys, returned comma-joined when read by name.
        /// </summary>
        public static NameValueCollection GetSupportedLanguages(string rootPath)
        {
            string filePath = Path.Combine(rootPath, "language.xml");
            if (!File.Exists(filePath))
            {
                throw new ApplicationException(string.Format("资源文件{0}未找到！", filePath));
            }
            NameValueCollection nvc = new NameValueCollection();
            XmlDocument langDoc = new XmlDocument();
            langDoc.XmlResolver = null;
            langDoc.Load(filePath);
            foreach (XmlNode langNode in langDoc.SelectSingleNode("root").ChildNodes)
            {
                if (langNode.NodeType != XmlNodeType.Comment)
                {
                    nvc.Add(langNode.Attributes["name"].Value, langNode.Attributes["key"].Value);
                }
            }
            return nvc;
        }

        /// <summary>
        /// 根据语言标识读取对应语言下的资源
        /// </summary>
        private static Hashtable GetResource(string rootPath, ResourceManagerType resourceType, string language)
        {
            // A new table on each call, so nothing is shared or cached between calls.
            Hashtable hashTable = new Hashtable();
            LoadResource(rootPath, resourceType, hashTable, language);
            return hashTable;
        }

        public static void LoadResource(string rootPath, ResourceManagerType resourceType, Hashtable target, string language)
        {
            // The {0} placeholder survives Path.Combine and is filled with the file name below;
            // for rootPath C:\L and language en this yields C:\L\en\Messages.xml or
            // C:\L\en\Resources.xml.
            string filePath = Path.Combine(rootPath, language, "{0}");
            switch (resourceType)
            {
                case ResourceManagerType.Message:
                    filePath = string.Format(filePath, "Messages.xml");
                    break;
                case ResourceManagerType.String:
                    filePath = string.Format(filePath, "Resources.xml");
                    break;
            }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(filePath);
            }
            catch
            {
                // Unlike Messages and Text, a load failure here returns quietly and leaves target
                // as it was.
                return;
            }
            Message msg;
            foreach (XmlNode node in doc.SelectSingleNode("root").ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Comment)
                {
                    switch (resourceType)
                    {
                        case ResourceManagerType.Message:
                            msg = new Message(node);
                            // Message entries are keyed by the boxed int id, and a later duplicate
                            // overwrites an earlier one.
                            target[msg.MessageID] = msg;
                            break;
                        case ResourceManagerType.String:
                            // A Hashtable indexer returns null for an absent key, so a new name is
                            // added and an existing one overwritten; loading a second file into
                            // the same target replaces values whose names match.
                            if (target[node.Attributes["name"].Value] == null)
                                target.Add(node.Attributes["name"].Value, node.InnerText);
                            else
                                target[node.Attributes["name"].Value] = node.InnerText;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Same parsing as the public overload, but the folder is fixed to Languages under the
        /// application base directory, joined with backslashes.
        /// </summary>
        private static void LoadResource(ResourceManagerType resourceType, Hashtable target, string language)
        {
            string filePath = AppDomain.CurrentDomain.BaseDirectory + "\\Languages\\" + language + "\\{0}";
            switch (resourceType)
            {
                case ResourceManagerType.Message:
                    filePath = string.Format(filePath, "Messages.xml");
                    break;
                case ResourceManagerType.String:
                    filePath = string.Format(filePath, "Resources.xml");
                    break;
            }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(filePath);
            }
            catch
            {
                return;
            }
            Message msg;
            foreach (XmlNode node in doc.SelectSingleNode("root").ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Comment)
                {
                    switch (resourceType)
                    {
                        case ResourceManagerType.Message:
                            msg = new Message(node);
                            target[msg.MessageID] = msg;
                            break;
                        case ResourceManagerType.String:
                            if (target[node.Attributes["name"].Value] == null)
                                target.Add(node.Attributes["name"].Value, node.InnerText);
                            else
                                target[node.Attributes["name"].Value] = node.InnerText;
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Selects both the file name (Resources.xml or Messages.xml) and how each node is parsed.
    /// </summary>
    public enum ResourceManagerType
    {
        String,
        Message
    }

    /// <summary>
    /// The path-only constructor reads language.xml into languageDict, mapping the name attribute
    /// to the key attribute.
    /// </summary>
    public class wText
    {
        Dictionary<string, string> languageDict;
        private string m_Language;
        private Dictionary<string, Dictionary<string, string>> textDict;

        public wText(string workingPath)
        {
            this.textDict = new Dictionary<string, Dictionary<string, string>>();
            this.languageDict = new Dictionary<string, string>();
            // "language.xml" is appended directly, so a trailing separator is added when absent.
            if (!workingPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                workingPath += Path.DirectorySeparatorChar;
            string fileName = string.Format("{0}language.xml", workingPath);
            if (!File.Exists(fileName))
            {
                throw new ApplicationException(fileName + "  is missing.");
            }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(fileName);
            foreach (XmlNode node in doc.SelectSingleNode("root").ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Comment)
                {
                    // Dictionary.Add makes a repeated name throw ArgumentException partway through
                    // the file.
                    languageDict.Add(node.Attributes["name"].Value, node.Attributes["key"].Value);
                }
            }
        }

        public wText(string workingPath, string language)
        {
            this.m_Language = language;
            if (!workingPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                workingPath += Path.DirectorySeparatorChar;
            // This constructor never assigns textDict, so the check is true and the WText.xml
            // steps run; the file must contain a table named Text.
            if (this.textDict == null)
            {
                DataSet textDataSet = new DataSet();

                if (!File.Exists(workingPath + "WText.xml"))
                {
                    throw new Exception("File WText.xml is missing.");
                }
                textDataSet.ReadXml(workingPath + "WText.xml");
                foreach (DataRow row in textDataSet.Tables["Text"].Rows)
                {
                }
            }
        }
    }

    /// <summary>
    /// The language list is a shared static; it is rebuilt under a lock, one request at a time.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Maps a language key to its name, the reverse of ResourceManager.GetSupportedLanguages;
        /// GetText replaces it rather than clearing it.
        /// </summary>
        private static Dictionary<string, string> supportLanguage = new Dictionary<string, string>();
        private static readonly object supportLanguageLock = new object();
        /// <summary>
        /// Formatted with the language to give one cache entry per language; for en the key is
        /// spaces_System_lanauageen.
        /// </summary>
        const string lkey = "spaces_System_lanauage{0}";

        public static Text GetText(string language, string workingPath)
        {
            string key = string.Format(lkey, language);
            Cache cache = HttpRuntime.Cache;
            // The cache is read outside the lock, so a hit returns without waiting; each stored
            // entry is a one-item dictionary keyed by that same language.
            if (cache[key] != null)
            {
                Dictionary<string, Text> cached = (Dictionary<string, Text>)cache[key];
                if (cached.ContainsKey(language))
                    return cached[language];
                else
                    return null;
            }
            else lock (supportLanguageLock)
            {
                // Because the map is replaced with an empty one first, the ContainsKey check below
                // is false and language.xml is read again on every cache miss.
                supportLanguage = new Dictionary<string, string>();
                // The file names below are appended directly, so a trailing separator is added
                // when absent.
                if (!workingPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    workingPath += Path.DirectorySeparatorChar;
                }
                string fileName = string.Format("{0}language.xml", workingPath);
                if (!File.Exists(fileName))
                {
                    throw new ApplicationException(fileName + "  is missing.");
                }
                if (!supportLanguage.ContainsKey(language))
                    LoadSupportLanguage(fileName);
                // Text loads text.xml in its constructor, so a missing language folder throws here
                // and nothing is cached for that key.
                Text text = new Text(language, Path.Combine(workingPath, language, "text.xml"));
                Dictionary<string, Text> dictionary = new Dictionary<string, Text>();
                dictionary.Add(language, text);
                // The entry gets no expiry or file dependency, so edited texts stay unseen until
                // the runtime cache evicts it; a key absent from the cached Text still makes it
                // reload its file.
                cache[key] = dictionary;
                return text;
            }
        }

        public static Text GetText(string language)
        {
            // No trailing separator is added here; GetText(language, workingPath) supplies it.
            string fileName = string.Format("{0}Languages", AppDomain.CurrentDomain.BaseDirectory);
            // For base directory C:\app\ and language en, the called overload appends a separator
            // and reads C:\app\Languages\language.xml and C:\app\Languages\en\text.xml.
            return GetText(language, fileName);
        }

        public static Dictionary<string, string> SupportLanguages
        {
            get
            {
                lock (supportLanguageLock)
                {
                    // Loads lazily while empty; if language.xml has no entries the count stays 0
                    // and the file is read on each access. The live static dictionary is returned,
                    // so a caller's changes are seen by every other caller.
                    if (supportLanguage.Count < 1)
                    {
                        string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages", "language.xml");
                        LoadSupportLanguage(fileName);
                    }
                    return supportLanguage;
                }
            }
        }

        /// <summary>
        /// Both callers hold supportLanguageLock around this call; a repeated key attribute makes
        /// Dictionary.Add throw, leaving the map partly filled.
        /// </summary>
        private static void LoadSupportLanguage(string filePath)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filePath);
            foreach (XmlNode node in doc.SelectSingleNode("root").ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Comment)
                {
                    supportLanguage.Add(node.Attributes["key"].Value, node.Attributes["name"].Value);
                }
            }
        }
    }

    /// <summary>
    /// Strings of one language keyed by name; unlike Messages, a missing key triggers one reload of
    /// the file before failing.
    /// </summary>
    public class Text
    {
        private string _language;
        private Dictionary<string, string> textDict;
        private string sourceFilePath;

        public Text(string language, string filePath)
        {
            _language = language;
            sourceFilePath = filePath;
            textDict = new Dictionary<string, string>();
            LoadText();
        }

        private void LoadText()
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(sourceFilePath);
            }
            catch
            {
                throw new ApplicationException(string.Format("{0} is missing!", sourceFilePath));
            }
            string id;
            // Filled apart and then put in place whole, so a reader never sees it half loaded.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            foreach (XmlNode node in doc.SelectSingleNode("root").ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Comment)
                {
                    // A repeated name keeps the text of the last node carrying it.
                    id = node.Attributes["name"].Value;
                    if (!dict.ContainsKey(id))
                        dict.Add(id, node.InnerText);
                    else
                        dict[id] = node.InnerText;
                }
            }
            textDict = dict;
        }

        public string SourceFilePath
        {
            get { return sourceFilePath; }
        }

        public string this[string key]
        {
            get
            {
                // On a miss the whole file is parsed again, so entries added to the file after
                // construction become visible without rebuilding the cached Text. A key still
                // absent after the reload throws, and a file that can no longer be loaded makes
                // the miss throw the "is missing" error from LoadText.
                if (!textDict.ContainsKey(key))
                {
                    LoadText();

                    if (!textDict.ContainsKey(key))
                        throw new ApplicationException(string.Format("{0} is missing! Language:{1}", key, this._language));

                    return textDict[key];
                }
                else
                {

                    return textDict[key];
                }

            }
        }

        public string Language
        {
            get { return _language; }
        }
    }
}
