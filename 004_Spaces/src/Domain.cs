/*
 * Holds a domain record as plain data. Each property reads and writes its own private field
 * without validation, so any value, null strings included, is stored as given.
 */
using System;

namespace Spaces
{
    public class Domain
    {
        private int domainID;

        public int DomainID
        {
            get { return domainID; }
            set { domainID = value; }
        }
        private string account;

        public string Account
        {
            get { return account; }
            set { account = value; }
        }
        private string title;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }
        private string advertise;

        public string Advertise
        {
            get { return advertise; }
            set { advertise = value; }
        }
        private string redirectURL;

        public string RedirectURL
        {
            get { return redirectURL; }
            set { redirectURL = value; }
        }
        /// <summary>
        /// Type is a bare int, and nothing here limits which values it may hold.
        /// </summary>
        private int type;

        public int Type
        {
            get { return type; }
            set { type = value; }
        }
    }
}
