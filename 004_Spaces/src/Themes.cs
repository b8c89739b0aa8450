namespace Spaces
{
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.Caching;
    using System.Xml;

    /// <summary>
    /// Loads every theme from the theme file under the site files path. Each construction reloads
    /// the file and replaces the cached "Themes" entry.
    /// </summary>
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
            // Path is the site files path plus "Themes.config", e.g. "/Files/" gives
            // "/Files/Themes.config", so the setting needs a trailing slash.
            this.themesXmlFile = config.SiteFilesPath + this.themesXmlFile;
            string path = HttpContext.Current.Server.MapPath(Globals.ApplicationPath + this.themesXmlFile);
            XmlDocument document = new XmlDocument();
            // A null resolver stops the loader from fetching external DTDs or entities.
            document.XmlResolver = null;
            document.Load(path);
            XmlNode node = document.SelectSingleNode("Themes");
            foreach (XmlNode node2 in node.ChildNodes)
            {
                Theme item = new Theme();
                // Name, Title, Rows, Style, OutlineMap and Description are required elements; a
                // missing one throws NullReferenceException.
                item.Name = node2["Name"].InnerText;
                item.Title = node2["Title"].InnerText;
                if (node2["Layout"] != null)
                {
                    item.Layout = node2["Layout"].InnerText;
                }
                else
                {
                    // A missing Layout element falls back to "SymmetricTwoCol".
                    item.Layout = "SymmetricTwoCol";
                }
                try
                {
                    // A missing or unreadable Dynamic element leaves the theme static rather than
                    // failing the load.
                    item.Dynamic = bool.Parse(node2["Dynamic"].InnerText.Trim());
                }
                catch
                {
                    item.Dynamic = false;
                }
                foreach (XmlNode node5 in node2["Rows"])
                {
                    bool flag = Convert.ToBoolean(node5["EnableDynamic"].InnerText);
                    ThemeRow row = new ThemeRow(flag);
                    // Cells are read only for dynamic rows; a static row is added with no cells.
                    if (flag && (node5["Cells"] != null))
                    {
                        foreach (XmlNode node4 in node5["Cells"])
                        {
                            ThemeCell cell = new ThemeCell();
                            cell.ModuleName = node4["ModuleName"].InnerText;
                            cell.Parameter = node4["Parameter"].InnerText;
                            row.Add(cell);
                            item.EnableModules.Add(cell.ModuleName);
                        }
                    }
                    item.Rows.Add(row);
                }
                item.Style = node2["Style"].InnerText;
                item.OutlineMap = node2["OutlineMap"].InnerText;
                item.Description = node2["Description"].InnerText;
                this.themeList.Add(item);
            }
            // Uses an absolute expiry of DateTime.MaxValue with no sliding expiry, so the entry
            // stays until it is evicted or replaced.
            HttpRuntime.Cache.Insert(key, this, null, DateTime.MaxValue, TimeSpan.Zero);
        }

        /// <summary>
        /// Compares names ignoring case; returns null when nothing matches. A null name throws.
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
        /// The default theme is the one named "msn" in any case; returns null if the file has none.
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
