using System;
using System.Collections.Generic;

namespace Spaces
{
    /// <summary>
    /// Saved inside UserLayout through BinaryFormatter, so field changes break stored layouts.
    /// </summary>
    [Serializable]
    public class ThemeRow
    {
        bool enableDynamic;

        List<ThemeCell> cells;


        /// <summary>
        /// There is no setter. Both constructors create the list, and cells are added through Add.
        /// </summary>
        public List<ThemeCell> Cells
        {
            get { return cells; }
        }
        public bool EnableDynamic
        {
            get { return enableDynamic; }
            set { enableDynamic = value; }
        }

        public ThemeRow(bool _enableDynamic)
        {
            cells = new List<ThemeCell>();
            enableDynamic = _enableDynamic;
        }

        /// <summary>
        /// EnableDynamic is left false.
        /// </summary>
        public ThemeRow()
        {
            cells = new List<ThemeCell>();
        }

        /// <summary>
        /// Add a cell to the end of the Cells collection
        /// </summary>
        /// <param name="cell">Cell object to add</param>
        public void Add(ThemeCell cell)
        {
            cells.Add(cell);
        }
    }
}
