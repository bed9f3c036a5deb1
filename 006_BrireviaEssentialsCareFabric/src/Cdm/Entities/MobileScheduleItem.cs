namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// An item of a staff member's upcoming schedule.
    /// </summary>
    public class MobileScheduleItem
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the details.
        /// </summary>
        public string Details { get; set; }

        /// <summary>
        /// Gets or sets the start (SDK date string).
        /// </summary>
        public string StartDate { get; set; }

        /// <summary>
        /// Gets or sets the end (SDK date string).
        /// </summary>
        public string EndDate { get; set; }
    }
}
