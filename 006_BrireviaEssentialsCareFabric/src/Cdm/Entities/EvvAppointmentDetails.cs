namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The EVV details of an appointment.
    /// </summary>
    public class EvvAppointmentDetails
    {
        /// <summary>
        /// Gets or sets the appointment ID.
        /// </summary>
        public CareFabricID AppointmentID { get; set; }

        /// <summary>
        /// Gets or sets the ID of the validation criteria that apply.
        /// </summary>
        public CareFabricID EvvValidationCriteriaID { get; set; }

        /// <summary>
        /// Gets or sets whether the visit may not be started.
        /// </summary>
        public bool DoStopVisitFromStarting { get; set; }

        /// <summary>
        /// Gets or sets why the visit may not be started.
        /// </summary>
        public string DoStopVisitFromStartingReason { get; set; }
    }
}
