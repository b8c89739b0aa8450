/*
 * Keeps a list of modules read from modules.config under the site files path, and keeps that XML
 * file and the in-memory list in step. AddModule, UpdateModule and RemoveModule each load the file
 * again, edit its nodes, save it, and only then change the list. Name matching ignores case
 * throughout. The constructor needs HttpContext.Current for MapPath and puts the instance into
 * HttpRuntime.Cache under "Modules".
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Web;
using System.Web.Caching;
using System.Web.SessionState;

namespace Spaces
{
    public class Modules
    {
        /// <summary>
        /// This list mirrors the module nodes in the file. It is created in the constructor and
        /// changed only after the file has been saved.
        /// </summary>
        private List<Module> moduleList;
		private HttpContext Context=HttpContext.Current;

		private string moduleXmlFile = "modules.config";

        public List<Module> ModuleList
        {
            get { return moduleList; }
        }

        /// <summary>
        /// Scans the list in order and compares lowercased names, returning the first match or
        /// null. A null name throws at name.ToLower().
        /// </summary>
        public Module GetModule(string name)
        {
            foreach (Module m in ModuleList)
            {
                if (m.Name.ToLower() == name.ToLower())
                {
                    return m;
                }
            }
            return null;
        }

        public void UpdateModule(Module m)
        {
            // An unknown module is ignored without error; only AddModule creates entries.
            if (GetModule(m.Name) == null)
            {
                return;
            }

            string moduleConfigFile = Config.GetConfig().SiteFilesPath + moduleXmlFile;

            string configFile = HttpContext.Current.Server.MapPath(Globals.ApplicationPath + moduleConfigFile);

            XmlDocument xml = new XmlDocument();
            xml.Load(configFile);

            XmlNode modules = xml.SelectSingleNode("Modules");

            foreach (XmlNode node in modules.ChildNodes)
            {
                // Like GetModule, the match ignores case. Name is written back as given, so this
                // method cannot rename a module.
                if (node["Name"].InnerText.Trim().ToLower() == m.Name.ToLower())
                {
                    node["Name"].InnerText = m.Name;
                    node["Title"].InnerText = m.Title;
                    node["Description"].InnerText = m.Description;
                    node["EnableRemove"].InnerText = m.EnableRemove.ToString();

                    // Copies the new values onto the listed Module too, so the list matches the
                    // saved file without a reload.
                    Module mm = GetModule(m.Name);
                    mm.Name = m.Name;
                    mm.Title = m.Title;
                    mm.Description = m.Description;
                    mm.EnableRemove = m.EnableRemove;
                }
            }

            xml.Save(configFile);

            
        }

        public void RemoveModule(Module m)
        {
            if (GetModule(m.Name) == null)
            {
                return;
            }

            string moduleConfigFile = Config.GetConfig().SiteFilesPath + moduleXmlFile;

            string configFile = HttpContext.Current.Server.MapPath(Globals.ApplicationPath + moduleConfigFile);

            XmlDocument xml = new XmlDocument();
            xml.Load(configFile);

            XmlNode modules = xml.SelectSingleNode("Modules");


            foreach (XmlNode node in modules.ChildNodes)
            {
                // The method stops at the first match, so it never keeps enumerating ChildNodes
                // after RemoveChild has changed them.
                if (node["Name"].InnerText.Trim().ToLower() == m.Name.ToLower())
                {
                    modules.RemoveChild(node);
                    // The file is saved before RemoveRef runs, so if Save throws, the list still
                    // holds the module.
                    xml.Save(configFile);
                    RemoveRef(m);
                    return;
                }
            }
        }

        private void RemoveRef(Module m)
        {
            foreach (Module mm in moduleList)
            {
                // Returning right after Remove matters, because a List changed inside foreach
                // makes the next step throw InvalidOperationException.
                if (m.Name.ToLower() == mm.Name.ToLower())
                {
                    moduleList.Remove(mm);
                    return;
                }
            }
        }

        public void AddModule(Module m)
        {
            // A name already present, in any case, is ignored without error.
            if (GetModule(m.Name) != null)
            {
                return;
            }

            string moduleConfigFile = Config.GetConfig().SiteFilesPath + moduleXmlFile;

            string configFile = HttpContext.Current.Server.MapPath(Globals.ApplicationPath + moduleConfigFile);

            XmlDocument xml = new XmlDocument();
            xml.Load(configFile);

            XmlNode modules = xml.SelectSingleNode("Modules");

            // Builds the same four child elements that the constructor reads by element name.
            XmlElement newModule = xml.CreateElement("Module");

            XmlNode xmlName = xml.CreateElement("Name");
            xmlName.InnerText = m.Name;

            XmlNode xmlTitle = xml.CreateElement("Title");
            xmlTitle.InnerText = m.Title;

            XmlNode xmlDescription = xml.CreateElement("Description");
            xmlDescription.InnerText = m.Description;

            XmlNode xmlEnableRemove = xml.CreateElement("EnableRemove");
            // bool.ToString writes "True" or "False", which Convert.ToBoolean in the constructor
            // parses back.
            xmlEnableRemove.InnerText = m.EnableRemove.ToString();

               

            newModule.AppendChild(xmlName);
            newModule.AppendChild(xmlTitle);
            newModule.AppendChild(xmlDescription);
            newModule.AppendChild(xmlEnableRemove);

            modules.AppendChild(newModule);

            xml.Save(configFile);

            moduleList.Add(m);
        }

        public Modules()
        {
            moduleList = new List<Module>();

            string CacheKey = "Modules";

            Config config = Config.GetConfig();
            string moduleConfigFile = config.SiteFilesPath + moduleXmlFile;

            string configFile = HttpContext.Current.Server.MapPath(Globals.ApplicationPath + moduleConfigFile);

            XmlDocument xml = new XmlDocument();
            xml.Load(configFile);

            XmlNode modules = xml.SelectSingleNode("Modules");

            foreach (XmlNode node in modules.ChildNodes)
            {
                Module m = new Module();
                // Only Name is trimmed, which matches the Trim used when update and remove compare
                // nodes. Title and Description are kept exactly as written.
                m.Name = node["Name"].InnerText.Trim();
                m.Title = node["Title"].InnerText;
                m.Description = node["Description"].InnerText;

                // A missing EnableRemove element throws NullReferenceException, and a value such
                // as "yes" throws FormatException. The bare catch handles both and sets true.
                try
                {
                    m.EnableRemove = Convert.ToBoolean(node["EnableRemove"].InnerText);
                }
                catch
                {
                    m.EnableRemove = true;
                }

                moduleList.Add(m);

                // With DateTime.MaxValue, TimeSpan.Zero and no dependency, the entry has no expiry
                // and is not evicted by edits to the file. The insert runs once per module node
                // with the same key and instance, so an empty Modules element caches nothing.
                HttpRuntime.Cache.Insert(CacheKey, this, null, System.DateTime.MaxValue, System.TimeSpan.Zero);
            }
        }


    }
}
