using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;
using Common;
using Common.Math;
using Game;
using UnityEngine;

/// <summary>
/// Writes an object as an element named after its type, with every public [Persist] property as
/// an attribute named after the property. Encodings (read back by InstanceLoader):
/// numbers and bools in invariant culture; Color "r,g,b,a"; Vector3 "x,y,z"; int[] "1,2,3";
/// IntVector2 "x,y"; IntAabb2 "minX,minY,maxX,maxY" ("" when empty); enums by name; a type-safe
/// enum (a class with a static Convert(string)) by its Id or TextId; an IAcademiaSerializable as
/// a child element named after the property, holding what its Serialize writes. Null values are
/// not written.
/// </summary>
public class InstanceWriter
{
    private readonly Type type;
    private readonly PropertyInfo[] properties;

    public InstanceWriter(Type type)
    {
        this.type = type;
        properties = ResolvePersistedProperties(type);
    }

    /// <summary>
    /// Opens the element named after the type.
    /// </summary>
    public void Start(XmlWriter writer)
    {
        writer.WriteStartElement(type.Name);
    }

    /// <summary>
    /// Writes the [Persist] properties of the instance: the attributes first, then the child
    /// elements of serializable properties.
    /// </summary>
    public void WriteProperties(XmlWriter writer, object instance)
    {
        for (int i = 0; i < properties.Length; ++i)
        {
            object value = properties[i].GetValue(instance);
            if (value != null && !(value is IAcademiaSerializable))
            {
                writer.WriteAttributeString(properties[i].Name, ToText(value));
            }
        }
        for (int i = 0; i < properties.Length; ++i)
        {
            IAcademiaSerializable serializable = properties[i].GetValue(instance) as IAcademiaSerializable;
            if (serializable != null)
            {
                writer.WriteStartElement(properties[i].Name);
                serializable.Serialize(writer);
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Closes the element opened by Start.
    /// </summary>
    public void End(XmlWriter writer)
    {
        writer.WriteEndElement();
    }

    /// <summary>
    /// Start, WriteProperties and End in one call.
    /// </summary>
    public void Write(XmlWriter writer, object instance)
    {
        Start(writer);
        WriteProperties(writer, instance);
        End(writer);
    }

    /// <summary>
    /// Writes one element with x and y attributes, read back by InstanceLoader.LoadIntVector2.
    /// </summary>
    public static void WriteIntVector2(XmlWriter writer, string elementName, IntVector2 vector)
    {
        writer.WriteStartElement(elementName);
        writer.WriteAttributeString("x", vector.x.ToString(CultureInfo.InvariantCulture));
        writer.WriteAttributeString("y", vector.y.ToString(CultureInfo.InvariantCulture));
        writer.WriteEndElement();
    }

    /// <summary>
    /// The public instance properties carrying [Persist], inherited ones included, in
    /// declaration order.
    /// </summary>
    internal static PropertyInfo[] ResolvePersistedProperties(Type type)
    {
        List<PropertyInfo> result = new List<PropertyInfo>();
        foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (property.GetCustomAttribute<PersistAttribute>(true) != null)
            {
                result.Add(property);
            }
        }
        return result.ToArray();
    }

    private static string ToText(object value)
    {
        if (value is Color)
        {
            Color color = (Color)value;
            return Join(color.r, color.g, color.b, color.a);
        }
        if (value is Vector3)
        {
            Vector3 vector = (Vector3)value;
            return Join(vector.x, vector.y, vector.z);
        }
        if (value is int[])
        {
            return string.Join(",", (int[])value);
        }
        IntVector2 intVector = value as IntVector2;
        if (intVector != null)
        {
            return Join(intVector.x, intVector.y);
        }
        IntAabb2 box = value as IntAabb2;
        if (box != null)
        {
            return box.IsEmpty ? "" : Join(box.Min.x, box.Min.y, box.Max.x, box.Max.y);
        }
        if (InstanceLoader.IsTypeSafeEnum(value.GetType()))
        {
            PropertyInfo id = value.GetType().GetProperty("Id") ?? value.GetType().GetProperty("TextId");
            return (string)id.GetValue(value);
        }
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    private static string Join(params object[] values)
    {
        string[] texts = new string[values.Length];
        for (int i = 0; i < values.Length; ++i)
        {
            texts[i] = Convert.ToString(values[i], CultureInfo.InvariantCulture);
        }
        return string.Join(",", texts);
    }
}
