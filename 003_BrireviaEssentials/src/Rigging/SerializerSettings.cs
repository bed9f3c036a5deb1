using System.Text;
using Brirevia.Essentials.Interfaces;
using Newtonsoft.Json;

namespace Brirevia.Essentials.Rigging
{
    /// <summary>
    /// This class holds settings used to define the behavior of the serializer.
    /// </summary>
    public class SerializerSettings : ISerializerSettings
    {
        /// <summary>
        /// This is the default constructor.
        /// </summary>
        public SerializerSettings()
        {
            // With these defaults and TypeNameHandling left at None, the JSON written has no
            // "$type" entries and omits null properties.
            CamelCaseNames = true;
            // The XML methods use this encoding for the declaration and the byte conversion.
            // Setting it to null makes them throw.
            Encoding = Encoding.UTF8;
            IgnoreDefaultValues = false;
            IncludeNullValues = false;
            Indented = false;
            UseStringEnumNames = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use camel-cased names when serializing with JSON.
        /// </summary>
        public bool CamelCaseNames { get; set; }

        /// <summary>
        /// Gets or sets the string encoding.
        /// </summary>
        public System.Text.Encoding Encoding { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to ignore serializing default property values.
        /// </summary>
        public bool IgnoreDefaultValues { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to include null property values when serializing an object.
        /// </summary>
        public bool IncludeNullValues { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to indent JSON as it is serialized.
        /// </summary>
        public bool Indented { get; set; }

        /// <summary>
        /// Gets or sets how to serialize assembly typenames with JSON.
        /// </summary>
        public TypeNameHandling TypeNameHandling { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use the string names of enumerations when serializing with JSON.
        /// </summary>
        public bool UseStringEnumNames { get; set; }
    }
}
