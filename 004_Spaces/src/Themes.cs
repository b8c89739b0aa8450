/*
 * Loads every theme from the Themes.config file under the site files path into a list, then stores
 * itself in the HTTP runtime cache under the key Themes. Each construction reads and parses the
 * file again and replaces the cached entry. FindTheme and GetDefaultTheme search that list by
 * name.
 */
namespace Spaces
{
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.Caching;
    using System.Xml;

    public class Themes
    {
        private List<Theme> themeList;
        private HttpContext Context = HttpContext.Current;
        private string themesXmlFile = "Themes.config";

        public Themes()
        {
            this.themeList = new List<Theme>();
            string key = "Themes";
            Config config = Config.GetConfig();
            this.themesXmlFile = config.SiteFilesPath + this.themesXmlFile;
            // Needs a current HTTP request, because HttpContext.Current is used to map the virtual
            // path to a file.
            string path = HttpContext.Current.Server.MapPath(Globals.ApplicationPath + this.themesXmlFile);
            XmlDocument document = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            document.XmlResolver = null;
            document.Load(path);
            XmlNode themesNode = document.SelectSingleNode("Themes");
            foreach (XmlNode themeNode in themesNode.ChildNodes)
            {
                Theme theme = new Theme();
                theme.Name = themeNode["Name"].InnerText;
                theme.Title = themeNode["Title"].InnerText;
                if (themeNode["Layout"] != null)
                {
                    theme.Layout = themeNode["Layout"].InnerText;
                }
                else
                {
                    theme.Layout = "SymmetricTwoCol";
                }
                // A missing Dynamic element throws NullReferenceException and bad text throws
                // FormatException. Both land in the catch and leave the theme non-dynamic.
                try
                {
                    theme.Dynamic = bool.Parse(themeNode["Dynamic"].InnerText.Trim());
                }
                catch
                {
                    theme.Dynamic = false;
                }
                // A Rows element is required, and each row needs EnableDynamic. Cells are read
                // only for dynamic rows, so a static row's Cells are ignored.
                foreach (XmlNode rowNode in themeNode["Rows"])
                {
                    bool enableDynamic = Convert.ToBoolean(rowNode["EnableDynamic"].InnerText);
                    ThemeRow row = new ThemeRow(enableDynamic);
                    if (enableDynamic && (rowNode["Cells"] != null))
                    {
                        foreach (XmlNode cellNode in rowNode["Cells"])
                        {
                            ThemeCell cell = new ThemeCell();
                            cell.ModuleName = cellNode["ModuleName"].InnerText;
                            cell.Parameter = cellNode["Parameter"].InnerText;
                            row.Add(cell);
                            theme.EnableModules.Add(cell.ModuleName);
                        }
                    }
                    theme.Rows.Add(row);
                }
                theme.Style = themeNode["Style"].InnerText;
                theme.OutlineMap = themeNode["OutlineMap"].InnerText;
                theme.Description = themeNode["Description"].InnerText;
                this.themeList.Add(theme);
            }
            // Absolute expiry at DateTime.MaxValue with no sliding window means the entry never
            // expires by time.
            HttpRuntime.Cache.Insert(key, this, null, DateTime.MaxValue, TimeSpan.Zero);
        }

        /// <summary>
        /// Matches case-insensitively by lowercasing both names and returns the first match or
        /// null. A null name throws.
        /// </summary>
        public Theme FindTheme(string name)
        {
            foreach (Theme theme in this.ThemeList)
            {
                if (theme.Name.ToLower() == name.ToLower())
                {
                    return theme;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first theme whose name lowercases to a fixed literal, or null if the file
        /// defines none.
        /// </summary>
        public Theme GetDefaultTheme()
        {
            foreach (Theme theme in this.ThemeList)
            {
                if (theme.Name.ToLower() == "msn")
                {
                    return theme;
                }
            }
            return null;
        }

        public List<Theme> ThemeList
        {
            get
            {
                return this.themeList;
            }
        }
    }
}
