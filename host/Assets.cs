/*
 * Turns XML element trees into live objects by reflection. Load creates the asset and hands the
 * root element from Read to Fill. Fill then recurses through Object, List and Item for each child
 * element, and sends children that match no field to AddContent. Field lookups walk the class
 * hierarchy, so inherited private fields are set too, while AddContent only considers public or
 * SerializeField fields below MonoBehaviour. All numbers are parsed with the invariant culture, so
 * the decimal separator is '.' on any machine.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Reads the game's data assets (ScriptableObjects, and the inspector data of components) from their
    /// XML files in StreamingAssets/BaseGame/Data, as the engine deserializes an asset. An element is an
    /// object; its attributes are its fields of simple types (numbers, text, flags, "r,g,b,a" colours);
    /// a child element named like a field is that field (a list's items are its children). Any other child
    /// is an item of the object's content: given to its Add method (Add(key, item) when the child has a
    /// "key"), else to its first list, else to the content of its first nested object (so a ClassData lists
    /// its named values directly). Where the item type is abstract, the tag names the class.
    /// </summary>
    public static class Assets
    {
        /// <summary>
        /// DeclaredOnly limits each GetField or GetFields call to one class, so Field and Fields
        /// walk BaseType themselves; that walk is what reaches private fields declared in base
        /// classes.
        /// </summary>
        private const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// The root element of the data file.
        /// </summary>
        public static XmlElement Read(string file)
        {
            XmlDocument document = new XmlDocument();
            // XmlDocument.Load throws when the file is missing or not well-formed XML.
            document.Load(Path.Combine(Application.streamingAssetsPath, "BaseGame", "Data", file));
            return document.DocumentElement;
        }

        /// <summary>
        /// A new data asset of the game class from the file, or null when the class is not in this build.
        /// </summary>
        public static ScriptableObject Load(string type, string file)
        {
            Type assetType = SceneBuilder.GameType(type);
            // The type is checked before the file is read, so an asset of a class this build lacks
            // returns null even when its file does not exist.
            if (assetType == null)
            {
                return null;
            }
            // Passing true lets Activator use a non-public parameterless constructor.
            ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(assetType, true);
            Fill(asset, Read(file));
            return asset;
        }

        /// <summary>
        /// Sets the object's fields from the element.
        /// </summary>
        public static void Fill(object target, XmlElement element)
        {
            foreach (XmlAttribute attribute in element.Attributes)
            {
                FieldInfo field = Field(target.GetType(), attribute.Name);
                // An attribute that names no field is skipped silently, so a misspelled attribute
                // leaves the field at its default value.
                if (field != null)
                {
                    field.SetValue(target, Simple(attribute.Value, field.FieldType));
                }
            }
            // Only element children count; text, comment and whitespace nodes are ignored.
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node is XmlElement child)
                {
                    FieldInfo field = Field(target.GetType(), child.Name);
                    if (field == null)
                    {
                        // A child that names no field becomes content, and AddContent throws if
                        // the target has nowhere to put it.
                        AddContent(target, child);
                    }
                    else if (ItemType(field.FieldType) != null)
                    {
                        // Array and List<T> fields are replaced with a new collection built from
                        // the child's children, so items set by a constructor are discarded.
                        field.SetValue(target, List(child, field.FieldType));
                    }
                    else
                    {
                        field.SetValue(target, Object(child, field.FieldType));
                    }
                }
            }
        }

        private static object Object(XmlElement element, Type type)
        {
            // The tag chooses a subclass when the declared type is abstract, or when the tag names
            // a game type assignable to it; && binds tighter than ||, so the assignability test
            // applies only to the named-type branch.
            if (type.IsAbstract || SceneBuilder.FindGameType(element.Name) is Type named && type.IsAssignableFrom(named))
            {
                type = ConcreteType(element.Name, type);
            }
            object value = Activator.CreateInstance(type, true);
            Fill(value, element);
            return value;
        }

        private static Type ConcreteType(string name, Type baseType)
        {
            // Falls back to a class of that name in the base type's namespace and assembly; an
            // unknown name, or a class not derived from the base type, throws.
            Type type = SceneBuilder.FindGameType(name) ?? baseType.Assembly.GetType(baseType.Namespace + "." + name);
            if (type == null || !baseType.IsAssignableFrom(type))
            {
                throw new ArgumentException(name + " is not a " + baseType.Name);
            }
            return type;
        }

        private static object List(XmlElement element, Type type)
        {
            Type itemType = ItemType(type);
            // Items always go into a List<itemType> first, because the count is only known once
            // every child has been read; for an array field they are copied out afterwards.
            IList items = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(itemType));
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node is XmlElement child)
                {
                    // Item reads primitive items from element text, whatever the tag:
                    // <Values><int>3</int><int>5</int></Values> gives 3 and 5, while object items
                    // recurse through Object.
                    items.Add(Item(child, itemType));
                }
            }
            if (!type.IsArray)
            {
                return items;
            }
            Array array = Array.CreateInstance(itemType, items.Count);
            items.CopyTo(array, 0);
            return array;
        }

        private static object Item(XmlElement element, Type type)
        {
            // Strings, primitives and enums come from the inner text; every other type, structs
            // included, is built as an object from its own attributes and children.
            if (type == typeof(string) || type.IsPrimitive || type.IsEnum)
            {
                return Simple(element.InnerText, type);
            }
            return Object(element, type);
        }

        private static void AddContent(object target, XmlElement child)
        {
            // Public Add methods are tried in reflection order. Add(string, T) is used only when
            // the child has a key attribute, a one-parameter Add only when it has none, and the
            // first fit wins.
            foreach (MethodInfo add in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                ParameterInfo[] parameters = add.GetParameters();
                if (add.Name != "Add")
                {
                    continue;
                }
                if (child.HasAttribute("key") && parameters.Length == 2 && parameters[0].ParameterType == typeof(string))
                {
                    // The child element itself is converted to the second parameter's type, so its
                    // other attributes become the item's fields.
                    add.Invoke(target, new[] { child.GetAttribute("key"), Item(child, parameters[1].ParameterType) });
                    return;
                }
                if (!child.HasAttribute("key") && parameters.Length == 1)
                {
                    add.Invoke(target, new[] { Item(child, parameters[0].ParameterType) });
                    return;
                }
            }
            // With no fitting Add, the first List<T> field yielded by Fields (most derived class
            // first) receives the item; array fields are passed over because they cannot grow.
            foreach (FieldInfo field in Fields(target.GetType()))
            {
                Type itemType = ItemType(field.FieldType);
                if (itemType != null && !field.FieldType.IsArray)
                {
                    IList list = (IList)field.GetValue(target);
                    if (list == null)
                    {
                        // A null list is created and stored before the add, so later children
                        // append to that same list.
                        list = (IList)Activator.CreateInstance(field.FieldType);
                        field.SetValue(target, list);
                    }
                    list.Add(Item(child, itemType));
                    return;
                }
            }
            // As a last resort, the child goes into the first class-typed field that is neither a
            // string nor a Unity object; the search commits to that field, so a throw inside it is
            // not retried on another field.
            foreach (FieldInfo field in Fields(target.GetType()))
            {
                if (field.FieldType.IsClass && field.FieldType != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType))
                {
                    // The nested object is created when null and stored back, so later children
                    // reach the same instance.
                    object nested = field.GetValue(target) ?? Activator.CreateInstance(field.FieldType, true);
                    field.SetValue(target, nested);
                    AddContent(nested, child);
                    return;
                }
            }
            throw new ArgumentException(target.GetType().Name + " has no field " + child.Name);
        }

        private static Type ItemType(Type type)
        {
            // Only arrays and List<T> count as collections; any other type, dictionaries included,
            // is filled as a plain object.
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)
                ? type.GetGenericArguments()[0] : null;
        }

        private static object Simple(string text, Type type)
        {
            if (type == typeof(string))
            {
                return text;
            }
            if (type.IsEnum)
            {
                // Enum names are matched case-insensitively.
                return Enum.Parse(type, text, true);
            }
            if (type == typeof(Color))
            {
                // "1,0.5,0,0.25" gives r=1, g=0.5, b=0, a=0.25; with three parts alpha is 1, and
                // fewer than three parts throw IndexOutOfRangeException.
                float[] c = Numbers(text);
                return new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1f);
            }
            if (type == typeof(Vector2))
            {
                float[] v = Numbers(text);
                return new Vector2(v[0], v[1]);
            }
            if (type == typeof(Vector3))
            {
                float[] v = Numbers(text);
                return new Vector3(v[0], v[1], v[2]);
            }
            // All other types go through Convert.ChangeType with the invariant culture, so "2.5"
            // reads as 2.5 anywhere and "true" parses for bool; types that are not IConvertible
            // throw.
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static float[] Numbers(string text)
        {
            string[] parts = text.Split(',');
            float[] numbers = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                // float.Parse's default styles allow white space around each part, so "1, 0.5, 0"
                // parses.
                numbers[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
            }
            return numbers;
        }

        private static FieldInfo Field(Type type, string name)
        {
            // Walks from the most derived class toward object, so a subclass field hides a base
            // field of the same name; unlike Fields, this lookup neither filters by
            // serializability nor stops at MonoBehaviour.
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, FIELDS);
                if (field != null)
                {
                    return field;
                }
            }
            return null;
        }

        private static System.Collections.Generic.IEnumerable<FieldInfo> Fields(Type type)
        {
            // Stops before MonoBehaviour and object, so engine base class fields are never
            // candidates, and yields only public fields or fields marked SerializeField.
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(FIELDS))
                {
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                    {
                        yield return field;
                    }
                }
            }
        }
    }
}
