using System.IO;
using System.Xml.Serialization;
using Brirevia.Essentials.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Brirevia.Essentials.Rigging
{
    /// <summary>
    /// This class is used to convert an object to and from a string with JSON, XML, etc.
    /// </summary>
    public class Serializer : ISerializer
    {
        /// <summary>
        /// This is the default constructor.
        /// </summary>
        public Serializer()
        {
            // Defaults are camel-cased JSON names, UTF-8, enum names as strings, null values left
            // out and TypeNameHandling.None.
            SerializerSettings = new SerializerSettings();
        }

        /// <summary>
        /// This constructor initializes the global serializer settings.
        /// </summary>
        /// <param name="serializerSettings">Object defining the serializer settings used globally whenever one is not passed as a method parameter.</param>
        public Serializer(ISerializerSettings serializerSettings)
        {
            // A null here is kept, so any call that passes no settings of its own then returns
            // null instead of serializing.
            SerializerSettings = serializerSettings;
        }

        /// <summary>
        /// Gets the global serializer settings that are used whenever one is not passed as a method parameter.
        /// </summary>
        public ISerializerSettings SerializerSettings { get; }

        /// <summary>
        /// This method performs a deep copy of an object, property by property.
        /// </summary>
        /// <typeparam name="T">The type returned by the method.</typeparam>
        /// <param name="sourceValue">The object to be copied.</param>
        /// <param name="settings">Object defining the serializer settings used.</param>
        /// <returns>Returns the object specified of type T.</returns>
        public T Copy<T>(object sourceValue, ISerializerSettings settings = null)
        {
            if (settings == null)
            {
                // These settings don't fall back to SerializerSettings. Auto writes "$type" only
                // where the runtime type differs from the declared type, so a property declared as
                // a base class or interface comes back as the same derived type.
                settings = new SerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
            }

            // The copy is a JSON round trip, so only members the serializer writes and reads are
            // carried over. A null source gives null JSON and a null result, and the cast then
            // throws when T is a value type.
            return ToObjectFromJson<T>(ToJsonString(sourceValue, settings), settings);
        }

        /// <summary>
        /// This method converts an object to a string.
        /// </summary>
        /// <typeparam name="T">The type used for serialization.</typeparam>
        /// <param name="value">The object being serialized.</param>
        /// <param name="settings">Object defining the serializer settings used.</param>
        /// <returns>Returns the serialized JSON string.</returns>
        public string ToJsonString<T>(T value, ISerializerSettings settings = null)
        {
            // Settings passed by the caller always win over the global ones.
            if (settings == null && SerializerSettings != null)
            {
                settings = SerializerSettings;
            }

            // A null value yields null rather than the JSON text "null".
            if (value != null && settings != null)
            {
                // ProcessDictionaryKeys = false keeps dictionary keys as written: a key "UserId"
                // stays "UserId" while a property UserId becomes "userId".
                var jsonSerializerSettings = new JsonSerializerSettings
                {
                    ContractResolver = settings.CamelCaseNames
                        ? new CamelCasePropertyNamesContractResolver
                        {
                            NamingStrategy = new CamelCaseNamingStrategy
                            {
                                ProcessDictionaryKeys = false
                            }
                        }
                        : new DefaultContractResolver(),
                    DateParseHandling = DateParseHandling.DateTimeOffset,
                    DateFormatHandling = DateFormatHandling.IsoDateFormat,
                    DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                    DefaultValueHandling = settings.IgnoreDefaultValues ? DefaultValueHandling.Ignore : DefaultValueHandling.Include,
                    Formatting = settings.Indented ? Formatting.Indented : Formatting.None,
                    NullValueHandling = settings.IncludeNullValues ? NullValueHandling.Include : NullValueHandling.Ignore,
                    TypeNameHandling = settings.TypeNameHandling
                };
                if (settings.UseStringEnumNames)
                {
                    // Enums are written as names, e.g. AppMode.Live becomes "Live" rather than 1.
                    // The converter reads both names and numbers back.
                    jsonSerializerSettings.Converters.Add(new StringEnumConverter());
                }

                return JsonConvert.SerializeObject(value, jsonSerializerSettings);
            }

            return null;
        }

        /// <summary>
        /// This method converts JSON to an object.
        /// </summary>
        /// <typeparam name="T">The type deserialized into.</typeparam>
        /// <param name="json">The JSON string.</param>
        /// <param name="settings">Object defining the serializer settings used.</param>
        /// <returns>Returns the deserialized object of type T.</returns>
        public T ToObjectFromJson<T>(string json, ISerializerSettings settings = null)
        {
            return (T)ToObjectFromJson(json, typeof(T), settings);
        }

        /// <summary>
        /// This method converts JSON to an object using the specified type.
        /// </summary>
        /// <param name="json">The JSON string</param>
        /// <param name="type">The type of the object.</param>
        /// <param name="settings">Object defining the serializer settings used.</param>
        /// <returns>Returns the deserialized object.</returns>
        public object ToObjectFromJson(string json, System.Type type, ISerializerSettings settings)
        {
            if (settings == null && SerializerSettings != null)
            {
                settings = SerializerSettings;
            }

            // Null, empty or whitespace-only JSON returns null instead of reaching the parser.
            // Malformed JSON still throws from Json.NET.
            if (!string.IsNullOrWhiteSpace(json) && settings != null)
            {
                JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
                {
                    // Named as in ToJsonString, because this resolver type shares its contracts between instances.
                    ContractResolver = settings.CamelCaseNames ? new CamelCasePropertyNamesContractResolver { NamingStrategy = new CamelCaseNamingStrategy { ProcessDictionaryKeys = false } } : new DefaultContractResolver(),
                    DateParseHandling = DateParseHandling.DateTimeOffset,
                    DateFormatHandling = DateFormatHandling.IsoDateFormat,
                    DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                    DefaultValueHandling = settings.IgnoreDefaultValues ? DefaultValueHandling.Ignore : DefaultValueHandling.Include,
                    Formatting = settings.Indented ? Formatting.Indented : Formatting.None,
                    NullValueHandling = settings.IncludeNullValues ? NullValueHandling.Include : NullValueHandling.Ignore,
                    TypeNameHandling = settings.TypeNameHandling
                };
                if (settings.UseStringEnumNames)
                {
                    jsonSerializerSettings.Converters.Add(new StringEnumConverter());
                }

                return JsonConvert.DeserializeObject(json, type, jsonSerializerSettings);
            }

            return null;
        }

        /// <summary>
        /// This method converts XML to an object using the specified type.
        /// </summary>
        /// <param name="xml">The XML string</param>
        /// <param name="type">The type of the object.</param>
        /// <param name="settings">Object defining the serializer settings used.</param>
        /// <returns>Returns the deserialized object specified.</returns>
        public object ToObjectFromXml(string xml, System.Type type, ISerializerSettings settings = null)
        {
            if (settings == null && SerializerSettings != null)
            {
                settings = SerializerSettings;
            }

            if (!string.IsNullOrWhiteSpace(xml) && settings != null)
            {
                // The element name and members come from the given type.
                var xmlSerializer = new XmlSerializer(type);
                // settings.Encoding must not be null. The text is turned into bytes with it, and
                // the reader uses those bytes together with any XML declaration.
                using (MemoryStream stream = new MemoryStream(settings.Encoding.GetBytes(xml)))
                {
                    return xmlSerializer.Deserialize(stream);
                }
            }

            return null;
        }

        /// <summary>
        /// This method converts XML to an object.
        /// </summary>
        /// <typeparam name="T">The type deserialized into.</typeparam>
        /// <param name="xml">The XML string.</param>
        /// <param name="settings">Object defining the serializer settings used.</param>
        /// <returns>Returns the deserialized object of type T.</returns>
        public T ToObjectFromXml<T>(string xml, ISerializerSettings settings = null)
        {
            return (T)ToObjectFromXml(xml, typeof(T), settings);
        }

        /// <summary>
        /// This method converts an object to a string.
        /// </summary>
        /// <typeparam name="T">The type used for serialization.</typeparam>
        /// <param name="value">The object being serialized.</param>
        /// <param name="settings">The object defining the serializer settings used.</param>
        /// <returns>Returns the serialized object as a XML string.</returns>
        public string ToXmlString<T>(T value, ISerializerSettings settings = null)
        {
            if (settings == null && SerializerSettings != null)
            {
                settings = SerializerSettings;
            }

            if (value != null && settings != null)
            {
                // The serializer is built for typeof(T), not the runtime type, so a derived
                // instance passed as a base T throws unless that derived type is known to
                // XmlSerializer.
                var xmlSerializer = new XmlSerializer(typeof(T));
                // The writer reports settings.Encoding, so the XML declaration names that encoding
                // instead of StringWriter's UTF-16.
                using (var stringWriter = new StringWriterWithEncoding(settings.Encoding))
                {
                    xmlSerializer.Serialize(stringWriter, value);
                    return stringWriter.ToString();
                }
            }

            return null;
        }
    }
}
