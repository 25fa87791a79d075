// Stands in for the engine's base object (UnityEngine.Object): name, identity, cloning and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of every engine object. A destroyed object compares equal to null.</summary>
    public class Object
    {
        private static int lastInstanceId;
        private int instanceId = ++lastInstanceId;
        private string objectName;

        /// <summary>Set once the object is destroyed; == null is then true.</summary>
        internal bool destroyed;

        /// <summary>The object's name (a component shares its GameObject's name).</summary>
        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>A number unique to this object.</summary>
        public int GetInstanceID()
        {
            return instanceId;
        }

        /// <summary>True when both are the same live object, or both are null or destroyed.</summary>
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.destroyed;
            bool yNull = ReferenceEquals(y, null) || y.destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        /// <summary>Negation of ==.</summary>
        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        /// <summary>Same rule as ==.</summary>
        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        /// <summary>The instance id.</summary>
        public override int GetHashCode()
        {
            return instanceId;
        }

        /// <summary>The name and type.</summary>
        public override string ToString()
        {
            return (destroyed ? "null" : name) + " (" + GetType().FullName + ")";
        }

        /// <summary>Copies an object; a GameObject or component copies its whole object tree.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, default, default);
        }

        /// <summary>Copies an object under a parent, keeping its local position.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, default, default);
        }

        /// <summary>Copies an object to a world position and rotation.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }

        /// <summary>Copies an object under a parent, at a world position and rotation.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, true, position, rotation);
        }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            World.DestroyLater(obj);
        }

        /// <summary>Destroys the object now.</summary>
        public static void DestroyImmediate(Object obj)
        {
            World.DestroyNow(obj);
        }

        /// <summary>Keeps the object's root when a scene unloads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.Root.gameObject.sceneName = World.DontDestroyOnLoadScene;
            }
        }

        /// <summary>A fresh copy of a plain object (not a GameObject or component).</summary>
        internal Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = ++lastInstanceId;
            copy.objectName = objectName + "(Clone)";
            return copy;
        }
    }

    /// <summary>Instantiate's copying: the object tree, each component's serialized fields, references inside the tree remapped.</summary>
    internal static class Cloner
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return original.CloneAsset();
            }
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject root = CopyTree(source, map);
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, pair.Value, from.GetType(), map);
                }
            }
            root.name = source.name + "(Clone)";
            Transform rootTransform = root.transform;
            rootTransform.SetParentSilently(parent, placed);
            if (placed)
            {
                rootTransform.position = position;
                rootTransform.rotation = rotation;
            }
            else if (parent == null)
            {
                rootTransform.position = source.transform.position;
            }
            if (root.activeInHierarchy)
            {
                World.Activate(root);
            }
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.transform.GetType(), source.name);
            copy.activeSelfValue = source.activeSelf;
            copy.layer = source.layer;
            map[source] = copy;
            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    map[component] = copy.transform;
                    continue;
                }
                Component added = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(added);
                map[component] = added;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParentSilently(copy.transform, false);
            }
            return copy;
        }

        /// <summary>Copies the fields declared below Component (not the lifecycle state): all of a stand-in's, the serialized ones of a game type.</summary>
        private static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (; type != typeof(Component); type = type.BaseType)
            {
                if (type == typeof(MonoBehaviour))
                {
                    continue;
                }
                bool standIn = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(Declared))
                {
                    if (type == typeof(Transform) ? IsTransformLink(field) : !standIn && !IsSerialized(field))
                    {
                        continue;
                    }
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
            }
        }

        private static bool IsTransformLink(FieldInfo field)
        {
            return field.FieldType == typeof(Transform) || field.FieldType == typeof(List<Transform>);
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsNotSerialized || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
            {
                return false;
            }
            Type t = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                t = t.GetGenericArguments()[0];
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
                || t.IsSerializable && t.Assembly != typeof(object).Assembly;
        }

        /// <summary>Engine objects are remapped into the copy, arrays, lists and [Serializable] data are copied deeply.</summary>
        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out object mapped) ? mapped : obj;
                case string _:
                    return value;
                case Array array:
                    Array arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
            }
            Type type = value.GetType();
            if (type.IsValueType || typeof(Delegate).IsAssignableFrom(type))
            {
                return value;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList listCopy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    listCopy.Add(CopyValue(item, map));
                }
                return listCopy;
            }
            if (type.IsSerializable && type.Assembly != typeof(object).Assembly)
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(Declared))
                    {
                        field.SetValue(copy, CopyValue(field.GetValue(value), map));
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
