namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// A range of whole numbers.
    /// </summary>
    public class IntegerRange
    {
        /// <summary>
        /// Gets or sets the start of the range.
        /// </summary>
        public int FromValue { get; set; }

        /// <summary>
        /// Gets or sets the end of the range.
        /// </summary>
        public int ToValue { get; set; }
    }
}
