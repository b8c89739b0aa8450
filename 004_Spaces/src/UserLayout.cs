/*
 * Serializable page layout made of a theme name, a style, a layout string and an ordered list of
 * ThemeRow objects. It is stored as bytes through UserConfig's layout methods.
 */
using System;
using System.Collections.Generic;

namespace Spaces
{
	/// <summary>
	/// layout of the page;
	/// </summary>
	[Serializable]
	public class UserLayout
	{
        string theme;
        List<ThemeRow> rows;
        string style;
        string layout;

        public string Layout
        {
            get { return layout; }
            set { layout = value; }
        }

        public string Theme
        {
            get { return theme; }
            set { theme = value; }
        }

        public List<ThemeRow> Rows
        {
            get { return rows; }
            set { rows = value; }
        }

        public string Style
        {
            get { return style; }
            set { style = value; }
        }

        public UserLayout()
        {
            // BinaryFormatter does not run this constructor, so after deserialization rows comes
            // only from the stored data.
            rows = new List<ThemeRow>();
        }

    }
}
