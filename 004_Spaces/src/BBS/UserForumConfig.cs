/*
 * Holds one account's forum profile: display name, avatar, signature, rank ID, name and image, an
 * approval flag, a theme name, and topic and reply counts. Each property reads or writes its own
 * private field with no checks or conversion, so strings stay null, counts stay 0 and Approved
 * stays false until something sets them.
 */
namespace Spaces.BBS
{
    public class UserForumConfig
    {
        private string account;
        private string nickName;
        private string avatarImage;
        private string signature;
        private int rankID;
        private string rankName;
        private string rankImage;
        /// <summary>
        /// Approved defaults to false, so a profile built without setting it reads as not approved.
        /// </summary>
        private bool approved;
        private string theme;
        private int numTopics;
        private int numReply;

        public string Account
        {
            get
            {
                return this.account;
            }
            set
            {
                this.account = value;
            }
        }

        public string NickName
        {
            get
            {
                return this.nickName;
            }
            set
            {
                this.nickName = value;
            }
        }

        public string AvatarImage
        {
            get
            {
                return this.avatarImage;
            }
            set
            {
                this.avatarImage = value;
            }
        }

        /// <summary>
        /// Singnature is the accessor for the signature field, and the two names differ, so search
        /// by the property name when tracing callers.
        /// </summary>
        public string Singnature
        {
            get
            {
                return this.signature;
            }
            set
            {
                this.signature = value;
            }
        }

        public int RankID
        {
            get
            {
                return this.rankID;
            }
            set
            {
                this.rankID = value;
            }
        }

        /// <summary>
        /// RandName and RandImage read and write rankName and rankImage. RankID is stored
        /// separately and is not kept in step with them here.
        /// </summary>
        public string RandName
        {
            get
            {
                return this.rankName;
            }
            set
            {
                this.rankName = value;
            }
        }

        public string RandImage
        {
            get
            {
                return this.rankImage;
            }
            set
            {
                this.rankImage = value;
            }
        }

        public bool Approved
        {
            get
            {
                return this.approved;
            }
            set
            {
                this.approved = value;
            }
        }

        public string Theme
        {
            get
            {
                return this.theme;
            }
            set
            {
                this.theme = value;
            }
        }

        /// <summary>
        /// NumTopics and NumReply are plain counters with no bound or increment logic of their own;
        /// whatever code sets them decides their values.
        /// </summary>
        public int NumTopics
        {
            get
            {
                return this.numTopics;
            }
            set
            {
                this.numTopics = value;
            }
        }

        public int NumReply
        {
            get
            {
                return this.numReply;
            }
            set
            {
                this.numReply = value;
            }
        }
    }
}
