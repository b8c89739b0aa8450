/*
 * Configuration section handler: each call builds a fresh Config from the section's XML node and
 * ignores the parent and context arguments.
 */
namespace Spaces
{
    using System.Configuration;
    using System.Xml;

    internal class ConfigHandler : IConfigurationSectionHandler
    {
        public virtual object Create(object parent, object context, XmlNode node)
        {
            Config config = new Config();
            config.LoadValuesFromConfigurationXml(node);
            return config;
        }
    }
}
