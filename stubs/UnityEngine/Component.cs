// Stands in for the engine's Component: a part attached to a GameObject.
namespace UnityEngine
{
    /// <summary>A part of a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject gameObjectValue;

        /// <summary>The object this component is attached to.</summary>
        public GameObject gameObject
        {
            get { return gameObjectValue; }
        }

        /// <summary>The Transform of the object this component is attached to.</summary>
        public Transform transform
        {
            get { return gameObjectValue.transform; }
        }

        /// <summary>The name of the object this component is attached to.</summary>
        public override string name
        {
            get { return gameObjectValue.name; }
            set { gameObjectValue.name = value; }
        }

        /// <summary>The first component of type T on the same object, or null.</summary>
        public T GetComponent<T>()
        {
            return gameObjectValue.GetComponent<T>();
        }

        /// <summary>Every component of type T on the same object.</summary>
        public T[] GetComponents<T>()
        {
            return gameObjectValue.GetComponents<T>();
        }
    }
}
