/*
 * Holds one web-disk file, together with facts about the folder that holds it (path, attribute,
 * password, limits), as plain get/set properties with no checks. The Serializable mark lets
 * runtime serializers copy an instance. That works only if the field types FileAttribute and
 * Attribute are serializable too; otherwise serializing throws.
 */
using System;

namespace Spaces
{
    /// <summary>
    /// A file of the web disk, with the attributes of the folder that holds it.
    /// </summary>
    [Serializable]
    public class UserFile
    {
        private int fileID;
        private int directoryID;
        private FileAttribute attribute;
        /// <summary>
        /// Files.GetPictrues takes this name's extension, lower-cased and without its dot, to
        /// decide whether the file is an image. A name without an extension gives an empty type and
        /// is left out.
        /// </summary>
        private string sourceName;
        private string name;
        private string description;
        private int fileSize;
        private int hits;
        private int price;
        /// <summary>
        /// Created and Updated are never initialized here, so they read as DateTime.MinValue until
        /// they are set.
        /// </summary>
        private DateTime created;
        private DateTime updated;
        private string directory;
        private string desLink;
        private Attribute folderAttribute;
        private string folderPassword;
        private string limits;

        public int FileID
        {
            get { return fileID; }
            set { fileID = value; }
        }
        public int DirectoryID
        {
            get { return directoryID; }
            set { directoryID = value; }
        }
        public FileAttribute Attribute
        {
            get { return attribute; }
            set { attribute = value; }
        }
        /// <summary>
        /// 磁盘上的文件名
        /// </summary>
        public string SourceName
        {
            get { return sourceName; }
            set { sourceName = value; }
        }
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
        public int FileSize
        {
            get { return fileSize; }
            set { fileSize = value; }
        }
        public int Hits
        {
            get { return hits; }
            set { hits = value; }
        }
        public int Price
        {
            get { return price; }
            set { price = value; }
        }
        public DateTime Created
        {
            get { return created; }
            set { created = value; }
        }
        public DateTime Updated
        {
            get { return updated; }
            set { updated = value; }
        }
        /// <summary>
        /// 所在目录,如/Music
        /// </summary>
        public string Directory
        {
            get { return directory; }
            set { directory = value; }
        }
        public string DesLink
        {
            get { return desLink; }
            set { desLink = value; }
        }
        public Attribute FolderAttribute
        {
            get { return folderAttribute; }
            set { folderAttribute = value; }
        }
        public string FolderPassword
        {
            get { return folderPassword; }
            set { folderPassword = value; }
        }
        public string Limits
        {
            get { return limits; }
            set { limits = value; }
        }
    }
}
