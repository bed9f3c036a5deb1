namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// A code with its display name.
    /// </summary>
    public class CodedEntry
    {
        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the name shown for the code.
        /// </summary>
        public string DisplayName { get; set; }
    }
}
