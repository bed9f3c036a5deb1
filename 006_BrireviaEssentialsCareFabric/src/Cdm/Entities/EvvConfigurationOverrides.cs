namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// Values of an appointment that override the EVV configuration; a null value keeps the configuration's value.
    /// </summary>
    public class EvvConfigurationOverrides
    {
        /// <summary>
        /// Gets or sets whether the clock-in day must match the scheduled start day.
        /// </summary>
        public bool? IsClockInDayMustMatchScheduledStartDayEnforced { get; set; }

        /// <summary>
        /// Gets or sets whether the clock-out day must match the scheduled end day.
        /// </summary>
        public bool? IsClockOutDayMustMatchScheduledEndDayEnforced { get; set; }

        /// <summary>
        /// Gets or sets the minutes past midnight a clock-out may still count for the scheduled day.
        /// </summary>
        public int? ClockOutPastMidnightGracePeriodInMinutes { get; set; }
    }
}
