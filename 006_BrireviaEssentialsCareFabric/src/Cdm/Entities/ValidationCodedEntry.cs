namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// A reason code used when documenting an exception.
    /// </summary>
    public class ValidationCodedEntry : CodedEntry
    {
        /// <summary>
        /// Gets or sets whether a comment is required with this reason.
        /// </summary>
        public bool? IsRequired { get; set; }

        /// <summary>
        /// Gets or sets the least number of characters of the required comment.
        /// </summary>
        public int? MinimumReasonLength { get; set; }
    }
}
