/*
 * Writes a set of strings as one element with an Entry child per string, the string held in its
 * Value attribute. It reads that layout back into a set.
 */
using System.Collections.Generic;
using System.Xml;
using Common.Xml;

namespace Game
{
	public static class PersistenceUtils
	{
		private const string ENTRY = "Entry";
		private const string VALUE = "Value";

		public static void WriteStringHashSet(XmlWriter writer, HashSet<string> hashSet, string elementName)
		{
			writer.WriteStartElement(elementName);
			{
				// Entries are written in the set's enumeration order, which HashSet does not
				// define.
				foreach(string expendable in hashSet)
				{
					writer.WriteStartElement(ENTRY);
					writer.WriteAttributeString(VALUE, expendable);
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}

		public static void LoadStringHashSet(SimpleXmlNode node, HashSet<string> hashSet, string elementName)
		{
			// The node must carry the expected element name. Children with other tags are skipped,
			// and values are added to the existing set, so duplicates merge with what it already
			// holds.
			Assertion.Assert(node.TagName == elementName);
			for(int i=0; i<node.Children.Count; i++)
			{
				SimpleXmlNode child = node.Children[i];
				if(child.TagName == ENTRY)
				{
					hashSet.Add(child.GetAttribute(VALUE));
				}
			}
		}
	}
}
