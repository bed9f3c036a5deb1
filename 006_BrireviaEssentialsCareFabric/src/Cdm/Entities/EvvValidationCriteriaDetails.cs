namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The validation rules of a clock-in or clock-out.
    /// </summary>
    public class EvvValidationCriteriaDetails
    {
        /// <summary>
        /// Gets or sets the distance rule.
        /// </summary>
        public EvvDistanceRule DistanceRule { get; set; }

        /// <summary>
        /// Gets or sets the time rule.
        /// </summary>
        public EvvTimeRule TimeRule { get; set; }
    }
}
