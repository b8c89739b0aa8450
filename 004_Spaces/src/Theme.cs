/*
 * Describes one page theme as loaded by Themes: name, title, layout, style, outline map,
 * description, a dynamic flag, its rows of cells and the names of the modules those cells use.
 * Rows and EnableModules are created in the constructor and have no setters, so they are never
 * null and callers fill them in place.
 */
namespace Spaces
{
    using System.Collections.Generic;
    using System.Web;

    public class Theme
    {
        private string name;
        /// <summary>
        /// Exposed as Dynamic. Themes sets it to false when the Dynamic element is missing or is
        /// not a valid boolean.
        /// </summary>
        private bool isDynamic;
        private string style;
        private string title;
        private string layout;
        private string outlineMap;
        /// <summary>
        /// Themes adds one module name per dynamic cell as it reads them, so a module used in
        /// several cells appears several times.
        /// </summary>
        private List<string> enableModules;
        private string description;
        private List<ThemeRow> rows;

        public Theme()
        {
            this.enableModules = new List<string>();
            this.rows = new List<ThemeRow>();
        }

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        public List<string> EnableModules
        {
            get
            {
                return this.enableModules;
            }
        }

        public bool Dynamic
        {
            get
            {
                return this.isDynamic;
            }
            set
            {
                this.isDynamic = value;
            }
        }

        public string Layout
        {
            get
            {
                return this.layout;
            }
            set
            {
                this.layout = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string OutlineMap
        {
            get
            {
                return this.outlineMap;
            }
            set
            {
                this.outlineMap = value;
            }
        }

        public List<ThemeRow> Rows
        {
            get
            {
                return this.rows;
            }
        }

        /// <summary>
        /// Counts the rows at each read, so it follows additions made through Rows.
        /// </summary>
        public int RowCount
        {
            get
            {
                return this.rows.Count;
            }
        }

        public string Style
        {
            get
            {
                return this.style;
            }
            set
            {
                this.style = value;
            }
        }

        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }
    }
}
