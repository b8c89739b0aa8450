/*
 * Reads one XML provider element: its name and type attributes become properties, and every other
 * attribute is kept by name in a collection.
 */
using System;
using System.Web;
using System.Collections.Specialized;
using System.Xml;

namespace Spaces
{
	public class Provider
	{
		private string				name;
		private string				providerType;
		private NameValueCollection	providerAttributes	= new NameValueCollection();

		public Provider( XmlAttributeCollection attributes )
		{
			// A missing name or type attribute makes the indexer return null, so .Value throws.
			name = attributes["name"].Value;
			providerType = attributes["type"].Value;

			foreach ( XmlAttribute attr in attributes )
			{
				if ( ( attr.Name != "name" ) && ( attr.Name != "type" ) )
					providerAttributes.Add( attr.Name, attr.Value );
			}
		}

		public string Name
		{
			get { return name; }
		}

		public string Type
		{
			get { return providerType; }
		}

		public NameValueCollection	Attributes
		{
			get { return providerAttributes; }
		}
	}
	
	
}
