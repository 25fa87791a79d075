/*
 * A string key/value bag attached to an object and saved as XML. Serialize writes one "Entry"
 * element per pair, with "key" and "value" attributes. Deserialize reads back only "Entry"
 * children through Add.
 */
using System.Collections.Generic;
using Common;
using Common.Xml;
using System.Xml;

namespace Game
{
	public class ObjectDataParameters : IAcademiaSerializable
	{
		public ObjectDataParameters()
		{
		}

		public void Add(string key, string value)
		{
			// The indexer overwrites an existing key, so a repeated key keeps its last value.
			paramMap[key] = value;
		}

		public string Get(string key)
		{
			return paramMap.Find(key);
		}

		public void Serialize(XmlWriter writer)
		{
			foreach (var entry in paramMap)
			{
				writer.WriteStartElement("Entry");
				writer.WriteAttributeString("key", entry.Key);
				writer.WriteAttributeString("value", entry.Value);
				writer.WriteEndElement();
			}
		}

		public void Deserialize(SimpleXmlNode node)
		{
			foreach (var child in node.Children)
			{
				if (child.TagName.Equals("Entry"))
				{
					Add(child.GetAttribute("key"), child.GetAttribute("value"));
				}
			}
		}

		//=============================================================================
		//                                 PRIVATE DATA
		//=============================================================================
		private Dictionary<string, string> paramMap = new Dictionary<string, string>();
	}
}
