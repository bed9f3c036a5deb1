namespace Brirevia.Essentials.Interfaces
{
    using System.Text;
    using Newtonsoft.Json;

    /// <summary>
    /// This interface contains settings used to define the behavior of the serializer.
    /// </summary>
    public interface ISerializerSettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether to use camel-cased names when serializing with JSON.
        /// </summary>
        bool CamelCaseNames { get; set; }

        /// <summary>
        /// Gets or sets the string encoding.
        /// </summary>
        Encoding Encoding { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to ignore serializing default property values.
        /// </summary>
        bool IgnoreDefaultValues { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to include null property values when serializing an object.
        /// </summary>
        bool IncludeNullValues { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to indent JSON as it is serialized.
        /// </summary>
        bool Indented { get; set; }

        /// <summary>
        /// Gets or sets how to serialize assembly typenames with JSON.
        /// </summary>
        TypeNameHandling TypeNameHandling { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use the string names of enumerations when serializing with JSON.
        /// </summary>
        bool UseStringEnumNames { get; set; }
    }
}
