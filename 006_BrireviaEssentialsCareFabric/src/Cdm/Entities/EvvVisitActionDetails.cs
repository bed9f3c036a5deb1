namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The details of a clock-in or clock-out.
    /// </summary>
    public class EvvVisitActionDetails
    {
        /// <summary>
        /// Gets or sets the device's time of the action (SDK date string).
        /// </summary>
        public string DeviceRecordedDate { get; set; }

        /// <summary>
        /// Gets or sets the time the user documented (SDK date string).
        /// </summary>
        public string UserDocumentedDate { get; set; }

        /// <summary>
        /// Gets or sets the device's position at the action.
        /// </summary>
        public GpsCoordinates DeviceRecordedGpsCoordinates { get; set; }

        /// <summary>
        /// Gets or sets whether the user changed the date or time.
        /// </summary>
        public bool DidUserAlterDateOrTime { get; set; }

        /// <summary>
        /// Gets or sets the reason for a distance exception.
        /// </summary>
        public CodedEntry DistanceExceptionReasonCode { get; set; }

        /// <summary>
        /// Gets or sets the comments on a distance exception.
        /// </summary>
        public string DistanceExceptionReasonComments { get; set; }

        /// <summary>
        /// Gets or sets the reason for a time exception.
        /// </summary>
        public CodedEntry TimeExceptionReasonCode { get; set; }

        /// <summary>
        /// Gets or sets the comments on a time exception.
        /// </summary>
        public string TimeExceptionReasonComments { get; set; }
    }
}
