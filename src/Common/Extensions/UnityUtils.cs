using UnityEngine;

namespace Common
{
    /// <summary>
    /// Finds components of scene objects.
    /// </summary>
    public static class UnityUtils
    {
        /// <summary>
        /// The component on the active object with the name; asserts that both exist.
        /// </summary>
        public static T GetRequiredComponent<T>(this string gameObjectName) where T : Component
        {
            GameObject go = GameObject.Find(gameObjectName);
            Assertion.AssertNotNull(go, gameObjectName);
            T component = go.GetComponent<T>();
            Assertion.AssertNotNull(component, typeof(T).Name + " on " + gameObjectName);
            return component;
        }

        /// <summary>
        /// The component on the active object with the name, or null when either is missing.
        /// </summary>
        public static T GetComponent<T>(string gameObjectName) where T : Component
        {
            GameObject go = GameObject.Find(gameObjectName);
            return go == null ? null : go.GetComponent<T>();
        }

        /// <summary>
        /// The component on the transform's object or its nearest ancestor that has one, or null.
        /// </summary>
        public static T FindComponentThroughParent<T>(Transform transform) where T : Component
        {
            for (Transform current = transform; current != null; current = current.parent)
            {
                T component = current.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }
    }
}
