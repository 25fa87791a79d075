using System.Xml;

namespace Common.Xml
{
    /// <summary>
    /// Reads XML text into a tree of SimpleXmlNode. Comments, processing instructions and
    /// whitespace are skipped. A reader may be reused; it keeps the last document read.
    /// </summary>
    public class SimpleXmlReader
    {
        private SimpleXmlNode document;

        /// <summary>
        /// Parses the text and returns the document node, whose children are the top-level
        /// elements. Malformed XML throws XmlException.
        /// </summary>
        public SimpleXmlNode Read(string xmlText)
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(xmlText);
            document = Convert(xml);
            return document;
        }

        /// <summary>
        /// Searches the last document read for the first element with the tag; null when there
        /// is none.
        /// </summary>
        public SimpleXmlNode FindFirstNode(string tagName)
        {
            return document.FindFirstNodeInChildren(tagName);
        }

        private static SimpleXmlNode Convert(XmlNode source)
        {
            SimpleXmlNode node = new SimpleXmlNode(source.Name);
            node.InnerText = source.InnerText;
            if (source.Attributes != null)
            {
                foreach (XmlAttribute attribute in source.Attributes)
                {
                    node.AddAttribute(attribute.Name, attribute.Value);
                }
            }
            foreach (XmlNode child in source.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                {
                    node.Children.Add(Convert(child));
                }
            }
            return node;
        }
    }
}
