using System.Collections.Generic;
using System.IO;

namespace Spaces
{
    /// <summary>
    /// Static front for the files of the web disk, the music box and the default album among
    /// them: the system folders that Directorys creates for every member.
    /// </summary>
    public static class Files
    {
        public static UserFile GetFile(int fileID)
        {
            return SpacesDataProvider.Instance().GetFile(fileID);
        }

        /// <summary>
        /// The member's music folder (Config.DefaultMusic) under the root folder rootDirID.
        /// </summary>
        public static UserDisk GetMusicBox(int rootDirID)
        {
            return SpacesDataProvider.Instance().GetUserDiskByName(rootDirID, Config.GetConfig().DefaultMusic);
        }

        public static List<UserFile> GetMusicFiles(UserDisk musicBox)
        {
            return musicBox.Files;
        }

        /// <summary>
        /// The member's album folder (Config.DefaultAlbum) under the root folder rootDirID.
        /// </summary>
        public static UserDisk GetDefaultAlbum(int rootDirID)
        {
            return SpacesDataProvider.Instance().GetUserDiskByName(rootDirID, Config.GetConfig().DefaultAlbum);
        }

        /// <summary>
        /// Only the files of an image type (Utils.IsValidImageType).
        /// </summary>
        public static List<UserFile> GetPictrues(UserDisk album)
        {
            List<UserFile> list = new List<UserFile>();
            foreach (UserFile uf in album.Files)
            {
                if (Utils.IsValidImageType(Path.GetExtension(uf.SourceName).TrimStart('.').ToLower()))
                    list.Add(uf);
            }
            return list;
        }
    }
}
