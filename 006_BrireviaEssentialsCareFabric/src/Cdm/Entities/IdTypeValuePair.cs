namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// A value stored under an ID.
    /// </summary>
    public class IdTypeValuePair
    {
        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; }
    }
}
