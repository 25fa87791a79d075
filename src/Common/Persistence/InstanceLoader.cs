/*
 * Restores an object's persisted properties from one XML node, reading back the forms
 * InstanceWriter writes. The constructor fetches the property list once per type, and Load walks
 * it for each instance. Each property is filled from a child element if its type is serializable,
 * otherwise from an attribute parsed by FromText, otherwise from its [Persist] default. FromText
 * and the writer both detect type-safe enums through ResolveConvert, so the two sides agree on
 * that encoding.
 */
using System;
using System.Globalization;
using System.Reflection;
using Common;
using Common.Math;
using Common.Xml;
using Game;
using UnityEngine;

/// <summary>
/// Restores the [Persist] properties of an instance, through their setters, from an element
/// written by InstanceWriter. A property missing from the element gets the default given to its
/// [Persist], or keeps its value when none was given.
/// </summary>
public class InstanceLoader
{
    /// <summary>
    /// Uses the same lookup as the writer, so both sides see the same properties in the same order.
    /// </summary>
    private readonly PropertyInfo[] properties;

    public InstanceLoader(Type type)
    {
        properties = InstanceWriter.ResolvePersistedProperties(type);
    }

    /// <summary>
    /// Sets each [Persist] property of the instance from the node, in declaration order.
    /// </summary>
    public void Load(SimpleXmlNode node, object instance)
    {
        for (int i = 0; i < properties.Length; ++i)
        {
            PropertyInfo property = properties[i];
            Type type = property.PropertyType;
            // Serializable properties live in child elements, not attributes, so the attribute
            // check is skipped for them; a missing child falls through to the default.
            if (typeof(IAcademiaSerializable).IsAssignableFrom(type))
            {
                SimpleXmlNode child = FindChild(node, property.Name);
                if (child != null)
                {
                    // The type needs a public parameterless constructor for
                    // Activator.CreateInstance to succeed.
                    IAcademiaSerializable value = (IAcademiaSerializable)Activator.CreateInstance(type);
                    value.Deserialize(child);
                    property.SetValue(instance, value);
                    continue;
                }
            }
            else if (node.HasAttribute(property.Name))
            {
                property.SetValue(instance, FromText(node.GetAttribute(property.Name), type));
                continue;
            }

            // Reached only when no child or attribute held the value; persist is never null here,
            // since only properties carrying it were kept.
            PersistAttribute persist = property.GetCustomAttribute<PersistAttribute>(true);
            if (persist.HasDefaultValue)
            {
                object value = persist.DefaultValue;
                // A default such as 1 (an int) given to a float property is converted to 1f first,
                // because SetValue throws on the mismatched type.
                if (value != null && !type.IsInstanceOfType(value))
                {
                    value = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                }
                property.SetValue(instance, value);
            }
        }
    }

    /// <summary>
    /// Reads an element written by InstanceWriter.WriteIntVector2.
    /// </summary>
    public static IntVector2 LoadIntVector2(SimpleXmlNode node)
    {
        return new IntVector2(node.GetAttributeAsInt("x"), node.GetAttributeAsInt("y"));
    }

    /// <summary>
    /// A class of fixed instances looked up by a static Convert(string), such as
    /// ObjectOrientation.
    /// </summary>
    internal static bool IsTypeSafeEnum(Type type)
    {
        return ResolveConvert(type) != null;
    }

    private static MethodInfo ResolveConvert(Type type)
    {
        return type.GetMethod("Convert", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
    }

    private static SimpleXmlNode FindChild(SimpleXmlNode node, string tagName)
    {
        for (int i = 0; i < node.Children.Count; ++i)
        {
            if (node.Children[i].TagName == tagName)
            {
                return node.Children[i];
            }
        }
        return null;
    }

    private static object FromText(string text, Type type)
    {
        if (type == typeof(string))
        {
            return text;
        }
        if (type == typeof(Color))
        {
            float[] v = ParseFloats(text);
            return new Color(v[0], v[1], v[2], v[3]);
        }
        if (type == typeof(Vector3))
        {
            float[] v = ParseFloats(text);
            return new Vector3(v[0], v[1], v[2]);
        }
        if (type == typeof(int[]))
        {
            // "".Split(',') gives one empty piece that int.Parse rejects, so empty text is mapped
            // to an empty array.
            return text.Length == 0 ? new int[0] : Array.ConvertAll(text.Split(','), int.Parse);
        }
        if (type == typeof(IntVector2))
        {
            int[] v = Array.ConvertAll(text.Split(','), int.Parse);
            return new IntVector2(v[0], v[1]);
        }
        if (type == typeof(IntAabb2))
        {
            IntAabb2 box = new IntAabb2();
            // Starting empty lets "", the writer's form for an empty box, come back as an empty
            // box; otherwise the two stored corners are added in turn.
            box.Empty();
            if (text.Length > 0)
            {
                int[] v = Array.ConvertAll(text.Split(','), int.Parse);
                box.AddToContain(v[0], v[1]);
                box.AddToContain(v[2], v[3]);
            }
            return box;
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, text);
        }
        // Type-safe enums are looked up through their static Convert(string), given the stored Id
        // or TextId.
        MethodInfo convert = ResolveConvert(type);
        if (convert != null)
        {
            return convert.Invoke(null, new object[] { text });
        }
        // Numbers and bools parse in invariant culture, so "1.5" reads the same whatever the
        // machine's locale.
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    private static float[] ParseFloats(string text)
    {
        // Invariant culture keeps "0.5,1,1,1" from being misread where the decimal separator is a
        // comma.
        return Array.ConvertAll(text.Split(','), s => float.Parse(s, CultureInfo.InvariantCulture));
    }
}
