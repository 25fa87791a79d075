/*
 * Abstract base for the game's MonoBehaviours, giving empty virtual hooks for resetting state and
 * for writing to and reading from XML, which subclasses override as needed.
 */
using System.Xml;
using Common.Xml;
using UnityEngine;

namespace Game
{
    public abstract class AcademiaComponent : MonoBehaviour
    {
        public virtual void ResetStates()
        {

        }

        public virtual void Serialize(XmlWriter writer)
        {

        }

        public virtual void Deserialize(SimpleXmlNode node)
        {

        }
    }
}
