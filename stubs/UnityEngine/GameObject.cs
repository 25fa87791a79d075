// Stands in for the engine's GameObject: a named node holding components, with its own activation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A named object in the scene, holding a Transform and other components.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        private Transform transformValue;

        /// <summary>The scene the object was made in (meaningful on roots); see SceneManagement.</summary>
        internal string sceneName = World.ActiveSceneName;

        /// <summary>A new active root object with a Transform.</summary>
        public GameObject(string name) : this(typeof(Transform), name)
        {
        }

        /// <summary>A new active root object whose transform is of the given type (Transform or RectTransform).</summary>
        internal GameObject(Type transformType, string name)
        {
            this.name = name;
            Attach((Component)Activator.CreateInstance(transformType, true));
            World.objects.Add(this);
        }

        /// <summary>The object's Transform.</summary>
        public Transform transform
        {
            get { return transformValue; }
        }

        /// <summary>The object's layer index (see LayerMask.NameToLayer).</summary>
        public int layer { get; set; }

        /// <summary>The object itself.</summary>
        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>The object's own active flag.</summary>
        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        /// <summary>True when this object and all its parents are active.</summary>
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformValue; t != null; t = t.parent)
                {
                    if (!t.gameObject.activeSelfValue)
                    {
                        return false;
                    }
                }
                return !destroyed;
            }
        }

        /// <summary>Activates or deactivates the object; its behaviours get Awake/OnEnable or OnDisable.</summary>
        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfValue = value;
            World.ActivationChanged(this, was);
        }

        /// <summary>The first component of type T (class, base class or interface), or null.</summary>
        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        /// <summary>Every component of type T.</summary>
        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            Collect(found, false);
            return found.ToArray();
        }

        /// <summary>Every component of type T on this object and its descendants that are active.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            if (activeInHierarchy)
            {
                Collect(found, true);
            }
            return found.ToArray();
        }

        /// <summary>Adds a new component; on an active object its Awake and OnEnable run at once.</summary>
        public T AddComponent<T>() where T : Component
        {
            // As the engine does, the components a RequireComponent names are added first.
            foreach (RequireComponent required in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type0) == null)
                {
                    typeof(GameObject).GetMethod(nameof(AddComponent)).MakeGenericMethod(required.m_Type0).Invoke(this, null);
                }
            }
            T component = (T)Activator.CreateInstance(typeof(T), true);
            if (component is Transform replacement)
            {
                transformValue.ReplaceWith(replacement);
            }
            Attach(component);
            if (activeInHierarchy)
            {
                World.Awaken(component);
            }
            return component;
        }

        /// <summary>The first active object with that name (or path "a/b"), or null.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in World.objects)
            {
                if (go.activeInHierarchy && Matches(go.transform, path, path.Length - 1))
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>The first component assignable to type, or null.</summary>
        internal Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>Puts a component on this object without running any message.</summary>
        internal void Attach(Component component)
        {
            component.gameObjectValue = this;
            if (component is Transform t)
            {
                transformValue = t;
                components.Insert(0, component);
                return;
            }
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                World.behaviours.Add(behaviour);
            }
        }

        private void Collect<T>(List<T> found, bool children)
        {
            foreach (Component component in components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            if (children)
            {
                foreach (Transform child in transformValue.children)
                {
                    if (child.gameObject.activeInHierarchy)
                    {
                        child.gameObject.Collect(found, true);
                    }
                }
            }
        }

        private static bool Matches(Transform t, string[] path, int index)
        {
            if (t == null || t.gameObject.name != path[index])
            {
                return false;
            }
            return index == 0 || Matches(t.parent, path, index - 1);
        }
    }
}
