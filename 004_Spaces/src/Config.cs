/*
 * Holds the site settings read from the configuration section disk/disk: provider choice,
 * connection string, file paths, default language, domain, music and album folders, feature
 * switches and a named set of providers. ConfigHandler creates an instance and calls
 * LoadValuesFromConfigurationXml with the section node; after that the object is read only through
 * its getters. Callers reach it through GetConfig, which returns whatever the configuration system
 * built for that section.
 */
namespace Spaces
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Xml;

    public class Config
    {
        private string defaultProvider;
        private string connectionString;
        private string siteFilesPath;
        /// <summary>
        /// This default is replaced by LoadValuesFromConfigurationXml, which always assigns
        /// uploadFilesPath from the attribute.
        /// </summary>
        private string uploadFilesPath = "/Upload/";
        private string defaultLanguage;
        private string defaultDomain;
        private string defaultMusic;
        private string defaultAlbum;
        private bool enableDisk;
        private bool enableBlog;
        private string blogAlbumPath;
        private string blogAlbumUrl;
        /// <summary>
        /// Keyed by each provider's name attribute. The Providers getter hands out this dictionary
        /// itself, so callers can change its contents.
        /// </summary>
        private Dictionary<string, Provider> providers = new Dictionary<string, Provider>();

        public static Config GetConfig()
        {
            // The cast throws InvalidCastException if the section handler returns something other
            // than a Config, and the result is null if the section is absent.
            return (Config) ConfigurationManager.GetSection("disk/disk");
        }

        /// <summary>
        /// Applies add, remove and clear children in document order, so a clear wipes every
        /// provider added before it. An add whose name is already present throws ArgumentException,
        /// a remove of an absent name does nothing, and other node types such as comments fall
        /// through the switch.
        /// </summary>
        internal void GetProviders(XmlNode node)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                switch (child.Name)
                {
                    case "add":
                        this.providers.Add(child.Attributes["name"].Value, new Provider(child.Attributes));
                        break;
                    case "remove":
                        this.providers.Remove(child.Attributes["name"].Value);
                        break;
                    case "clear":
                        this.providers.Clear();
                        break;
                }
            }
        }

        /// <summary>
        /// Every attribute read here is required: a missing one makes the indexer return null, and
        /// the .Value access then throws NullReferenceException.
        /// </summary>
        internal void LoadValuesFromConfigurationXml(XmlNode node)
        {
            XmlAttributeCollection attributes = node.Attributes;
            this.defaultProvider = attributes["defaultProvider"].Value;
            this.uploadFilesPath = attributes["uploadFilesPath"].Value;
            this.connectionString = attributes["connectionString"].Value;
            this.siteFilesPath = attributes["siteFilesPath"].Value;
            this.defaultLanguage = attributes["defaultLanguage"].Value;
            this.defaultDomain = attributes["defaultDomain"].Value;
            // The music and album folders get a leading slash, e.g. defaultMusic="Music" becomes
            // "/Music", which is the form Directorys uses as a drive path.
            this.defaultMusic = string.Format("/{0}", attributes["defaultMusic"].Value);
            this.defaultAlbum = string.Format("/{0}", attributes["defaultAlbum"].Value);
            // Convert.ToBoolean accepts only true or false in any letter case, with surrounding
            // spaces allowed; anything else throws FormatException.
            this.enableBlog = Convert.ToBoolean(attributes["enableBlog"].Value);
            this.enableDisk = Convert.ToBoolean(attributes["enableDisk"].Value);
            this.blogAlbumPath = attributes["blogAlbumPath"].Value;
            this.blogAlbumUrl = attributes["blogAlbumUrl"].Value;
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name == "providers")
                {
                    this.GetProviders(child);
                }
            }
        }

        public string BlogAlbumPath
        {
            get
            {
                return this.blogAlbumPath;
            }
        }

        public string BlogAlbumUrl
        {
            get
            {
                return this.blogAlbumUrl;
            }
        }

        public bool EnableBlog
        {
            get
            {
                return this.enableBlog;
            }
        }

        public Dictionary<string, Provider> Providers
        {
            get
            {
                return this.providers;
            }
        }

        public bool EnableDisk
        {
            get
            {
                return this.enableDisk;
            }
        }

        public string DefaultAlbum
        {
            get
            {
                return this.defaultAlbum;
            }
        }

        public string DefaultMusic
        {
            get
            {
                return this.defaultMusic;
            }
        }

        public string DefaultDomain
        {
            get
            {
                return this.defaultDomain;
            }
        }

        public string DefaultProvider
        {
            get
            {
                return this.defaultProvider;
            }
        }

        public string UploadFilesPath
        {
            get
            {
                return this.uploadFilesPath;
            }
        }

        public string ConnectionString
        {
            get
            {
                return this.connectionString;
            }
        }

        public string SiteFilesPath
        {
            get
            {
                return this.siteFilesPath;
            }
        }

        public string DefaultLanguage
        {
            get
            {
                return this.defaultLanguage;
            }
        }
    }
}
