/*
 * Carries the data of one file key: the owning account, a file id, the key string, a download
 * count, and add and end times, all in plain get/set properties with no checks.
 */
using System;

namespace Spaces
{
    /// <summary>
    /// Serializable lets the runtime serialize all six private fields.
    /// </summary>
    [Serializable()]
    public class FileKey
    {
        private string account;
        private int fileID;

        private string key;

        private int downCount;

        private DateTime endTime;

        private DateTime addTime;

        public DateTime AddTime
        {
            get { return addTime; }
            set { addTime = value; }
        }

        public DateTime EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }

        public int DownCount
        {
            get { return downCount; }
            set { downCount = value; }
        }

        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        public int FileID
        {
            get { return fileID; }
            set { fileID = value; }
        }

        public string Account
        {
            get { return account; }
            set { account = value; }
        }
    }
}
