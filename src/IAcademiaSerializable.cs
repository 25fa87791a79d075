using System.Xml;
using Common.Xml;

namespace Game {
    /// <summary>
    /// Represents an object which is able to serialize and deserialize itself for data save/load.
    /// </summary>
    public interface IAcademiaSerializable {

        /// <summary>
        /// Serializes this object to XML data.
        /// </summary>
        /// <param name="writer">XML writer</param>
        void Serialize(XmlWriter writer);


        /// <summary>
        /// Deserializes this object from XML data.
        /// </summary>
        /// <param name="node">XML data node</param>
        void Deserialize(SimpleXmlNode node);
    }
}
