namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The input of the ListMobileAppointment message.
    /// </summary>
    public class ListMobileAppointmentInputPayload
    {
        /// <summary>
        /// Gets or sets the dates.
        /// </summary>
        public DateRange AppointmentDateRange { get; set; }

        /// <summary>
        /// Gets or sets the staff member ID.
        /// </summary>
        public CareFabricID StaffMemberID { get; set; }
    }
}
