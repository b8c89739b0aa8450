/*
 * Holds one user's profile and account data, including contact details and registration and login
 * addresses and times, in plain get/set properties. Config is the only property with behaviour: it
 * loads the user's configuration through Users.GetUserConfig on first read and keeps it.
 */
using System;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Web;
using System.Web.Caching;

namespace Spaces
{
    /// <summary>
    /// Serializable covers every private field, config included, so a configuration that has
    /// already been loaded travels with a serialized User.
    /// </summary>
    [Serializable()]
	public class User
	{
		#region private property
        private string account;
        private int active;
        private string urlAddress;
        private DateTime birthday;
        private string nickName;
        private Gender gender;
        private string password;
        private string question;
        private string answer;
        private string city;
        private string address;
        private string postcode;
        private string idNumber;
        private string phone;
        private string email;
        private string regIP;
        private string lastIP;
        private DateTime dateLastLogin;
        private DateTime created;
        /// <summary>
        /// Starts null and is filled only by the Config getter.
        /// </summary>
        private UserConfig config;
		#endregion

        #region public property
        public string UrlAddress
        {
            get { return urlAddress;}
            set { urlAddress = value; }
        }
        public int Active
        {
            get { return active; }
            set { active = value; }
        }
        public DateTime Birthday
        {
            get { return birthday; }
            set { birthday = value; }
        }
        /// <summary>
        /// Config uses Account as the key for its lookup, so Account must hold the right value
        /// before Config is first read.
        /// </summary>
        public string Account
        {
            get { return account; }
            set { account = value; }
        }
        public string NickName
        {
            get { return nickName; }
            set { nickName = value; }
        }
        public Gender Gender
        {
            get { return gender; }
            set { gender = value; }
        }
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        public string Question
        {
            get { return question; }
            set { question = value; }
        }
        public string Answer
        {
            get { return answer; }
            set { answer = value; }
        }
        public string City
        {
            get { return city; }
            set { city = value; }
        }
        public string Address
        {
            get { return address; }
            set { address = value; }
        }
        public string Postcode
        {
            get { return postcode; }
            set { postcode = value; }
        }
        public string IdNumber
        {
            get { return idNumber; }
            set { idNumber = value; }
        }
        public string Phone
        {
            get { return phone; }
            set { phone = value; }
        }
        public string Email
        {
            get { return email; }
            set { email = value; }
        }
        public string RegIP
        {
            get { return regIP; }
            set { regIP = value; }
        }
        public string LastIP
        {
            get { return lastIP; }
            set { lastIP = value; }
        }
        public DateTime DateLastLogin
        {
            get { return dateLastLogin; }
            set { dateLastLogin = value; }
        }
        public DateTime Created
		{
			get { return created; }
			set { created = value; }
		}

        /// <summary>
        /// There is no setter. The first read fetches the config by account and keeps it in the
        /// field, so later reads return the same object even if the stored config changes. If the
        /// lookup gives null, each later read tries again.
        /// </summary>
        public UserConfig Config
        {
            get
            {
                if (config == null)
                {
                    config = Users.GetUserConfig(account);
                }
                return config;
            }
        }
        #endregion
	}
}
