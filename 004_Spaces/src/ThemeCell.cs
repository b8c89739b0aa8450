/*
 * Serializable pair of a module name and a parameter string, built either with both values or
 * empty and then filled through the setters.
 */
using System;

namespace Spaces
{
    [Serializable()]
    public class ThemeCell
    {
        private string moduleName;
        public string ModuleName
        {
            get { return moduleName; }
            set { moduleName = value; }
        }

        private string parameter;
        public string Parameter
        {
            get { return parameter; }
            set { parameter = value; }
        }


        public ThemeCell(string name, string param)
        {
            moduleName = name;
            parameter = param;
        }

        /// <summary>
        /// Leaves ModuleName and Parameter null until they are assigned.
        /// </summary>
        public ThemeCell()
        {
        }
    }
}
