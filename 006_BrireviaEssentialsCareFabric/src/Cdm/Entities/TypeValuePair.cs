namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// A value with its type.
    /// </summary>
    public class TypeValuePair
    {
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; }
    }
}
