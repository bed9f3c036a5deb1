using System;

namespace Brirevia.Essentials.Interfaces
{
    /// <summary>
    /// This interface is used to convert an object to and from a string with JSON, XML, etc.
    /// </summary>
    public interface ISerializer
    {
        /// <summary>
        /// Gets the serializer settings used by default when they are not passed as a method parameter.
        /// </summary>
        ISerializerSettings SerializerSettings { get; }

        /// <summary>
        /// This method performs a deep copy of an object, property by property.
        /// </summary>
        /// <typeparam name="T">The type returned by the method.</typeparam>
        /// <param name="sourceValue">The object to be copied.</param>
        /// <param name="serializerSettings">Object defining the serializer settings used. Default settings are used when none are passed here.</param>
        /// <returns>Returns the object specified of type T.</returns>
        T Copy<T>(object sourceValue, ISerializerSettings serializerSettings = null);

        /// <summary>
        /// This method converts an object to a string.
        /// </summary>
        /// <typeparam name="T">The type used for serialization.</typeparam>
        /// <param name="value">The object being serialized.</param>
        /// <param name="settings">Object defining the serializer settings used. Default settings are used when none are passed here.</param>
        /// <returns>Returns the serialized JSON string.</returns>
        string ToJsonString<T>(T value, ISerializerSettings settings = null);

        /// <summary>
        /// This method converts JSON to an object.
        /// </summary>
        /// <typeparam name="T">The type deserialized into.</typeparam>
        /// <param name="json">The JSON string.</param>
        /// <param name="settings">Object defining the serializer settings used. Default settings are used when none are passed here.</param>
        /// <returns>Returns the deserialized object of type T.</returns>
        T ToObjectFromJson<T>(string json, ISerializerSettings settings = null);

        /// <summary>
        /// This method converts JSON to an object using the specified type.
        /// </summary>
        /// <param name="json">The JSON string</param>
        /// <param name="type">The type of the object.</param>
        /// <param name="settings">Object defining the serializer settings used. Default settings are used when none are passed here.</param>
        /// <returns>Returns the deserialized object.</returns>
        object ToObjectFromJson(string json, Type type, ISerializerSettings settings = null);

        /// <summary>
        /// This method converts XML to an object using the specified type.
        /// </summary>
        /// <param name="xml">The XML string</param>
        /// <param name="type">The type of the object.</param>
        /// <param name="settings">Object defining the serializer settings used. Default settings are used when none are passed here.</param>
        /// <returns>Returns the deserialized object specified.</returns>
        object ToObjectFromXml(string xml, Type type, ISerializerSettings settings = null);

        /// <summary>
        /// This method converts XML to an object.
        /// </summary>
        /// <typeparam name="T">The type deserialized into.</typeparam>
        /// <param name="xml">The XML string.</param>
        /// <param name="settings">Object defining the serializer settings used. Default settings are used when none are passed here.</param>
        /// <returns>Returns the deserialized object of type T.</returns>
        T ToObjectFromXml<T>(string xml, ISerializerSettings settings = null);

        /// <summary>
        /// This method converts an object to a string.
        /// </summary>
        /// <typeparam name="T">The type used for serialization.</typeparam>
        /// <param name="value">The object being serialized.</param>
        /// <param name="settings">The object defining the serializer settings used. Default settings are used when none are passed here.</param>
        /// <returns>Returns the serialized object as a XML string.</returns>
        string ToXmlString<T>(T value, ISerializerSettings settings = null);
    }
}
