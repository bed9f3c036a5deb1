// Stands in for the agency's schedule behind the steward data service (data/appointments.json): one appointment,
// placed relative to today.
using Brirevia.Essentials.CareFabric.Cdm.Entities;

namespace Servers
{
    /// <summary>
    /// One appointment of data/appointments.json: its day relative to today, its local start time and length, and the
    /// appointment itself (its IDs get the date appended, its dates are filled in).
    /// </summary>
    public class AppointmentListing
    {
        /// <summary>Gets or sets the staff member ID the appointment belongs to.</summary>
        public string StaffMemberID { get; set; }

        /// <summary>Gets or sets the day relative to today (0 today, -1 yesterday, 1 tomorrow).</summary>
        public int DayOffset { get; set; }

        /// <summary>Gets or sets the local start time of day, e.g. "09:30".</summary>
        public string StartTime { get; set; }

        /// <summary>Gets or sets the length in minutes.</summary>
        public int DurationInMinutes { get; set; }

        /// <summary>Gets or sets the ID of the validation criteria (validation-criteria.json) of the appointment.</summary>
        public string EvvValidationCriteriaID { get; set; }

        /// <summary>Gets or sets the appointment without its dates.</summary>
        public MobileAppointment Appointment { get; set; }
    }
}
