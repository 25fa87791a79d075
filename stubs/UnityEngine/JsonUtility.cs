// Stands in for the engine's JSON serializer (JsonUtility): public and [SerializeField] fields, nested types, arrays, lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Turns objects into JSON and back by their serialized fields.</summary>
    public static class JsonUtility
    {
        /// <summary>The JSON of obj's serialized fields.</summary>
        public static string ToJson(object obj) => ToJson(obj, false);

        /// <summary>The JSON of obj's serialized fields, indented by four spaces when prettyPrint.</summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                WriteObject(writer, obj);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        /// <summary>A new T filled from json.</summary>
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        /// <summary>A new object of type filled from json.</summary>
        public static object FromJson(string json, Type type)
        {
            object obj = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        /// <summary>Overwrites the fields of objectToOverwrite named in json.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                ReadFields(doc.RootElement, objectToOverwrite);
            }
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            // Field types are taken without checking for [Serializable]; Unity skips fields of
            // custom classes and structs that lack it.
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)));
        }

        private static void WriteObject(Utf8JsonWriter writer, object obj)
        {
            writer.WriteStartObject();
            foreach (FieldInfo field in SerializedFields(obj.GetType()))
            {
                writer.WritePropertyName(field.Name);
                WriteValue(writer, field.GetValue(obj), field.FieldType);
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, object value, Type type)
        {
            if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type.IsEnum)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (type == typeof(float))
            {
                writer.WriteNumberValue((float)value);
            }
            else if (type == typeof(double))
            {
                writer.WriteNumberValue((double)value);
            }
            else if (type == typeof(ulong))
            {
                writer.WriteNumberValue((ulong)value);
            }
            else if (type.IsPrimitive)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (ElementType(type) is Type element)
            {
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        WriteValue(writer, item, element);
                    }
                }
                writer.WriteEndArray();
            }
            else if (value == null)
            {
                writer.WriteStartObject();
                writer.WriteEndObject();
            }
            else
            {
                WriteObject(writer, value);
            }
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        private static void ReadFields(JsonElement element, object target)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                if (element.TryGetProperty(field.Name, out JsonElement value))
                {
                    field.SetValue(target, ReadValue(value, field.FieldType, field.GetValue(target)));
                }
            }
        }

        private static object ReadValue(JsonElement element, Type type, object existing)
        {
            if (type == typeof(string))
            {
                return element.ValueKind == JsonValueKind.String ? element.GetString() : existing;
            }
            if (type == typeof(bool))
            {
                return element.ValueKind == JsonValueKind.True;
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, element.GetInt64());
            }
            if (type == typeof(ulong))
            {
                return element.GetUInt64();
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(element.GetDouble(), type, CultureInfo.InvariantCulture);
            }
            if (ElementType(type) is Type elementType)
            {
                var items = element.EnumerateArray().Select(e => ReadValue(e, elementType, null)).ToList();
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(elementType, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items)
                {
                    list.Add(item);
                }
                return list;
            }
            object obj = existing ?? Activator.CreateInstance(type, true);
            ReadFields(element, obj);
            return obj;
        }
    }
}
