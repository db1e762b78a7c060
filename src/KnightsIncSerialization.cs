using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Text.Json;
using System.Xml;
using IntrusiveReflection;

/// <summary>
/// The save format. Serialize writes the [Serialize] members of [SerializeThis] classes as JSON,
/// each object with its concrete type, and Deserialize builds them back. The XML of version 1
/// saves is written and read by DataContractSerializer.
/// </summary>
public class KnightsIncSerialization
{
    private const string TYPE_KEY = "$type";
    private const BindingFlags MEMBERS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public string Serialize(object obj)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
            {
                Write(writer, obj);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    /// <summary>Throws when the text is not a save.</summary>
    public object Deserialize(string text)
    {
        using (JsonDocument document = JsonDocument.Parse(text))
        {
            return Read(document.RootElement, typeof(object));
        }
    }

    private static IEnumerable<MemberInfo> SavedMembers(Type type)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            foreach (MemberInfo member in t.GetMembers(MEMBERS))
            {
                if ((member is FieldInfo || member is PropertyInfo) && member.IsDefined(typeof(SerializeAttribute), false))
                {
                    yield return member;
                }
            }
        }
    }

    private static void Write(Utf8JsonWriter writer, object value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
        }
        else if (value is string text)
        {
            writer.WriteStringValue(text);
        }
        else if (value is bool flag)
        {
            writer.WriteBooleanValue(flag);
        }
        else if (value is float || value is double)
        {
            writer.WriteNumberValue(Convert.ToDouble(value));
        }
        else if (value is Enum || value.GetType().IsPrimitive)
        {
            writer.WriteNumberValue(Convert.ToInt64(value));
        }
        else if (value is IList list)
        {
            writer.WriteStartArray();
            foreach (object item in list)
            {
                Write(writer, item);
            }
            writer.WriteEndArray();
        }
        else if (value.GetType().IsValueType)
        {
            writer.WriteStartObject();
            foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                writer.WritePropertyName(field.Name);
                Write(writer, field.GetValue(value));
            }
            writer.WriteEndObject();
        }
        else if (value.GetType().IsDefined(typeof(SerializeThisAttribute), true))
        {
            writer.WriteStartObject();
            writer.WriteString(TYPE_KEY, value.GetType().FullName + ", " + value.GetType().Assembly.GetName().Name);
            foreach (MemberInfo member in SavedMembers(value.GetType()))
            {
                writer.WritePropertyName(member.Name);
                Write(writer, member is FieldInfo field ? field.GetValue(value) : ((PropertyInfo)member).GetValue(value));
            }
            writer.WriteEndObject();
        }
        else
        {
            throw new NotSupportedException("Can't save a " + value.GetType());
        }
    }

    private static object Read(JsonElement element, Type type)
    {
        if (element.ValueKind == JsonValueKind.Null)
        {
            return null;
        }
        if (type == typeof(string) || type == typeof(bool))
        {
            return type == typeof(string) ? element.GetString() : (object)element.GetBoolean();
        }
        if (type.IsEnum)
        {
            return Enum.ToObject(type, element.GetInt64());
        }
        if (type.IsPrimitive)
        {
            return Convert.ChangeType(element.GetDouble(), type);
        }
        if (type.IsArray || typeof(IList).IsAssignableFrom(type))
        {
            Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
            foreach (JsonElement item in element.EnumerateArray())
            {
                items.Add(Read(item, itemType));
            }
            if (!type.IsArray)
            {
                return items;
            }
            Array array = Array.CreateInstance(itemType, items.Count);
            items.CopyTo(array, 0);
            return array;
        }
        if (type.IsValueType)
        {
            object boxed = Activator.CreateInstance(type);
            foreach (JsonProperty property in element.EnumerateObject())
            {
                FieldInfo field = type.GetField(property.Name);
                field.SetValue(boxed, Read(property.Value, field.FieldType));
            }
            return boxed;
        }
        Type concrete = Type.GetType(element.GetProperty(TYPE_KEY).GetString(), true);
        object obj = Create(concrete);
        foreach (MemberInfo member in SavedMembers(concrete))
        {
            JsonElement value;
            if (!element.TryGetProperty(member.Name, out value))
            {
                continue;
            }
            if (member is FieldInfo field)
            {
                field.SetValue(obj, Read(value, field.FieldType));
            }
            else
            {
                PropertyInfo property = (PropertyInfo)member;
                property.SetValue(obj, Read(value, property.PropertyType));
            }
        }
        return obj;
    }

    /// <summary>With the parameterless constructor, public or not; uninitialised when there is none.</summary>
    private static object Create(Type type)
    {
        ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        return constructor != null ? constructor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
    }

    /// <summary>The version 1 format.</summary>
    public static string SerializeToXml(object obj)
    {
        StringBuilder xml = new StringBuilder();
        using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
        {
            new DataContractSerializer(obj.GetType()).WriteObject(writer, obj);
        }
        return xml.ToString();
    }

    public static T DeserializeFromXml<T>(string xml)
    {
        using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
        {
            return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
        }
    }
}
