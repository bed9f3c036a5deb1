// Stands in for the agency's upcoming schedule behind the steward data service (data/schedule.json): one item,
// placed relative to today.
namespace Servers
{
    /// <summary>
    /// One schedule item of data/schedule.json: its day relative to today, its local start time and length.
    /// </summary>
    public class ScheduleListing
    {
        /// <summary>Gets or sets the staff member ID the item belongs to.</summary>
        public string StaffMemberID { get; set; }

        /// <summary>Gets or sets the day relative to today.</summary>
        public int DayOffset { get; set; }

        /// <summary>Gets or sets the local start time of day, e.g. "09:30".</summary>
        public string StartTime { get; set; }

        /// <summary>Gets or sets the length in minutes.</summary>
        public int DurationInMinutes { get; set; }

        /// <summary>Gets or sets the title.</summary>
        public string Title { get; set; }

        /// <summary>Gets or sets the details.</summary>
        public string Details { get; set; }
    }
}
