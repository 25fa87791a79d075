using System.Collections.Generic;
using System.Globalization;

namespace Common.Xml
{
    /// <summary>
    /// One element of a document read by SimpleXmlReader: its tag, attributes, text and child
    /// elements. The document itself is a node whose children are the top-level elements.
    /// </summary>
    public class SimpleXmlNode
    {
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();
        private readonly List<SimpleXmlNode> children = new List<SimpleXmlNode>();

        public SimpleXmlNode(string tagName)
        {
            TagName = tagName;
        }

        /// <summary>
        /// The element's name.
        /// </summary>
        public string TagName { get; private set; }

        /// <summary>
        /// The child elements in document order; comments and text are not children.
        /// </summary>
        public List<SimpleXmlNode> Children
        {
            get { return children; }
        }

        /// <summary>
        /// The text of this element and all its descendants.
        /// </summary>
        public string InnerText { get; set; }

        /// <summary>
        /// Sets an attribute; used by the reader.
        /// </summary>
        public void AddAttribute(string name, string value)
        {
            attributes[name] = value;
        }

        /// <summary>
        /// The attribute's text, or null when the element has no such attribute.
        /// </summary>
        public string GetAttribute(string name)
        {
            string value;
            attributes.TryGetValue(name, out value);
            return value;
        }

        /// <summary>
        /// Parses the attribute as an int (invariant culture); a missing attribute throws.
        /// </summary>
        public int GetAttributeAsInt(string name)
        {
            return int.Parse(GetAttribute(name), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses the attribute as a float (invariant culture); a missing attribute throws.
        /// </summary>
        public float GetAttributeAsFloat(string name)
        {
            return float.Parse(GetAttribute(name), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses "true"/"false" in any case; a missing attribute throws.
        /// </summary>
        public bool GetAttributeAsBool(string name)
        {
            return bool.Parse(GetAttribute(name));
        }

        public bool HasAttribute(string name)
        {
            return attributes.ContainsKey(name);
        }

        /// <summary>
        /// Same as HasAttribute.
        /// </summary>
        public bool ContainsAttribute(string name)
        {
            return HasAttribute(name);
        }

        /// <summary>
        /// Depth-first search below this node (this node itself excluded) for the first element
        /// with the tag; null when there is none.
        /// </summary>
        public SimpleXmlNode FindFirstNodeInChildren(string tagName)
        {
            for (int i = 0; i < children.Count; ++i)
            {
                SimpleXmlNode child = children[i];
                if (child.TagName == tagName)
                {
                    return child;
                }
                SimpleXmlNode found = child.FindFirstNodeInChildren(tagName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
