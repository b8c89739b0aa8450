namespace Spaces.Controls
{
    /// <summary>
    /// Names a plug-in control, with the title and description that a site shows for it.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class PlugAttribute : System.Attribute
    {
        private string name;
        private string title;
        private string description;

        public PlugAttribute(string name, string title, string description)
        {
            this.name = name;
            this.title = title;
            this.description = description;
        }

        public string Name
        {
            get { return name; }
        }

        public string Title
        {
            get { return title; }
        }

        public string Description
        {
            get { return description; }
        }
    }
}
