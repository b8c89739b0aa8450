/*
 * Applies the theme named msn to a user's layout, and maps layout names to counts.
 */
using System;

namespace Spaces
{
    public static class MsnHelp
    {
        /// <summary>
        /// Looks up msn in the cached themes and copies its Layout, Style and Rows into a new
        /// UserLayout, which replaces uc.Layout as a whole.
        /// </summary>
        public static void SetMsnTheme(UserConfig uc)
        {
            UserLayout ul = new UserLayout();
            Theme t = Globals.GetThemes().FindTheme("msn");
            ul.Layout = t.Layout;
            ul.Theme = t.Style;
            ul.Rows = t.Rows;
            uc.Layout = ul;
  
        }

        public static int GetRowCountByLayout(string layout)
        {
            int rowCount = 0;
            // Names match case-insensitively through ToLower, so ClassicThreeCol gives 3; unknown
            // names give 0.
            switch (layout.ToLower())
            {
                case "onecol":
                    rowCount = 1;
                    break;
                case "symmetrictwocol":
                    rowCount = 2;
                    break;
                case "classicthreecol":
                    rowCount = 3;
                    break;
                case "backwardstwocol":
                    rowCount = 2;
                    break;
                case "classictwocol":
                    rowCount = 2;
                    break;
                case "rightheavythreecol":
                    rowCount = 3;
                    break;
            }
            return rowCount;
        }
    }
}
