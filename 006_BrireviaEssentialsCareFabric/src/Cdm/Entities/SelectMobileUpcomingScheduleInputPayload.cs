namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The input of the SelectMobileUpcomingSchedule message.
    /// </summary>
    public class SelectMobileUpcomingScheduleInputPayload
    {
        /// <summary>
        /// Gets or sets the dates.
        /// </summary>
        public DateRange ScheduleDateRange { get; set; }

        /// <summary>
        /// Gets or sets the staff member ID.
        /// </summary>
        public CareFabricID StaffMemberID { get; set; }
    }
}
