using System;
using System.Collections.Concurrent;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// XML (de)serialization of the messages and data files, with XmlSerializer.
/// </summary>
public static class XMLUtils
{
    private static readonly ConcurrentDictionary<string, XmlSerializer> serializerCache = new ConcurrentDictionary<string, XmlSerializer>();

    private static XmlSerializer GetSerializer(Type type, Type[] extraTypes)
    {
        var types = extraTypes ?? Type.EmptyTypes;
        // An XmlSerializer built with extra types generates a new assembly each time, and that
        // assembly is never unloaded. So one serializer is kept per type and set of extra types. A
        // null extras array and an empty one share a key.
        string key = type.AssemblyQualifiedName + "|" + string.Join("|", Array.ConvertAll(types, t => t == null ? string.Empty : t.AssemblyQualifiedName));
        return serializerCache.GetOrAdd(key, _ => new XmlSerializer(type, extraTypes));
    }

    /// <summary>
    /// The object as an XML fragment, without declaration nor xsi/xsd namespaces (it is sent inside a
    /// SOAP message). extraTypes are the subclasses that the serializer must know.
    /// </summary>
    public static string ConvertToString<T>(T message, params Type[] extraTypes)
    {
        var serializer = GetSerializer(typeof(T), extraTypes);
        var namespaces = new XmlSerializerNamespaces();
        // Mapping the empty prefix to the empty namespace keeps the xsi and xsd declarations off
        // the root element.
        namespaces.Add(string.Empty, string.Empty);

        var settings = new XmlWriterSettings { OmitXmlDeclaration = true };
        using (var stringWriter = new StringWriter())
        {
            using (var xmlWriter = XmlWriter.Create(stringWriter, settings))
            {
                serializer.Serialize(xmlWriter, message, namespaces);
            }
            // The XML writer has been disposed above, which flushes all of its output into the
            // string writer before this reads it.
            return stringWriter.ToString();
        }
    }

    public static T ParseMessage<T>(string xml)
    {
        using (var reader = new StringReader(xml))
        {
            // .NET caches the serializer made by the one-argument constructor itself, so this one
            // needs no entry in serializerCache.
            return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }

    public static T ParseMessageFromFile<T>(string file)
    {
        using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read))
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }

    /// <summary>
    /// Reads a file encrypted with Encryption (CreateEncryptedFile) and deserializes its XML.
    /// </summary>
    public static T ParseMessageFromEncryptedFile<T>(string file)
    {
        return ParseMessage<T>(Encryption.ReadEncryptedFile_ToString(file));
    }
}
