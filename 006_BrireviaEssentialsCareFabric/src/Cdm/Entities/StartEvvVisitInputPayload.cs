namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The input of the StartEvvVisit message.
    /// </summary>
    public class StartEvvVisitInputPayload
    {
        /// <summary>
        /// Gets or sets the start (SDK date string).
        /// </summary>
        public string StartDate { get; set; }

        /// <summary>
        /// Gets or sets the position at the start.
        /// </summary>
        public GpsCoordinates StartGpsCoordinates { get; set; }

        /// <summary>
        /// Gets or sets the visit.
        /// </summary>
        public EvvVisit EvvVisit { get; set; }
    }
}
