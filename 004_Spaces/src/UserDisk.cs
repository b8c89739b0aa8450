using System.Collections.Generic;

namespace Spaces
{
    /// <summary>
    /// A folder of the web disk with its subfolders and files.
    /// </summary>
    public class UserDisk
    {
        private UserDirectory currentFolder;
        private List<UserDirectory> folders = new List<UserDirectory>();
        private List<UserFile> files = new List<UserFile>();

        public UserDirectory CurrentFolder
        {
            get { return currentFolder; }
            set { currentFolder = value; }
        }
        public List<UserDirectory> Folders
        {
            get { return folders; }
        }
        public List<UserFile> Files
        {
            get { return files; }
        }
    }
}
