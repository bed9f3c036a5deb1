namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The input of the UndoEvvVisit message.
    /// </summary>
    public class UndoEvvVisitInputPayload
    {
        /// <summary>
        /// Gets or sets the time of the undo (SDK date string).
        /// </summary>
        public string UndoDate { get; set; }

        /// <summary>
        /// Gets or sets the position at the undo.
        /// </summary>
        public GpsCoordinates UndoGpsCoordinates { get; set; }

        /// <summary>
        /// Gets or sets the visit.
        /// </summary>
        public EvvVisit EvvVisit { get; set; }
    }
}
