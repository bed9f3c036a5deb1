namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The rule on the distance between the recorded position and the visit address.
    /// </summary>
    public class EvvDistanceRule : EvvExceptionRule
    {
        /// <summary>
        /// Gets or sets the greatest distance allowed, in feet.
        /// </summary>
        public double? DistanceInFeet { get; set; }
    }
}
