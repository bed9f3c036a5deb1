namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The EVV configuration of a staff member's agency.
    /// </summary>
    public class EvvConfiguration
    {
        /// <summary>
        /// Gets or sets the configuration ID.
        /// </summary>
        public CareFabricID EvvConfigurationID { get; set; }

        /// <summary>
        /// Gets or sets whether biometric sign-in is allowed.
        /// </summary>
        public bool AllowBiometrics { get; set; }

        /// <summary>
        /// Gets or sets how many hours ahead an appointment may be started.
        /// </summary>
        public int AllowStartOfFutureAppointmentsInHours { get; set; }

        /// <summary>
        /// Gets or sets whether a timestamp is written on the client's signature.
        /// </summary>
        public bool ApplyTimestampToClientSignature { get; set; }

        /// <summary>
        /// Gets or sets the days before and after today whose appointments are loaded.
        /// </summary>
        public IntegerRange AppointmentRangeInDays { get; set; }

        /// <summary>
        /// Gets or sets the days before and after today whose schedule is loaded.
        /// </summary>
        public IntegerRange UpcomingScheduleRangeInDays { get; set; }

        /// <summary>
        /// Gets or sets the idle minutes before the user is signed out.
        /// </summary>
        public int AutoLogoutInMinutes { get; set; }

        /// <summary>
        /// Gets or sets the hours after which a full sync is required.
        /// </summary>
        public int RequireSyncInHours { get; set; }

        /// <summary>
        /// Gets or sets the days sent messages are kept.
        /// </summary>
        public int SaveMessageHistoryInDays { get; set; }

        /// <summary>
        /// Gets or sets the most characters of a task note shown.
        /// </summary>
        public int MaximumTaskNoteCharactersToDisplay { get; set; }

        /// <summary>
        /// Gets or sets the shortest visit allowed, in minutes.
        /// </summary>
        public int MinimumVisitDurationInMinutes { get; set; }

        /// <summary>
        /// Gets or sets the minutes past the scheduled end after which the user is notified.
        /// </summary>
        public int? NotifyWhenPastScheduledEndDateInMinutes { get; set; }

        /// <summary>
        /// Gets or sets the minutes past midnight a clock-out may still count for the scheduled day.
        /// </summary>
        public int? ClockOutPastMidnightGracePeriodInMinutes { get; set; }

        /// <summary>
        /// Gets or sets whether client pictures are not synchronized.
        /// </summary>
        public bool IsClientImageSyncDisabled { get; set; }

        /// <summary>
        /// Gets or sets whether the clock-in day must match the scheduled start day.
        /// </summary>
        public bool IsClockInDayMustMatchScheduledStartDayEnforced { get; set; }

        /// <summary>
        /// Gets or sets whether the clock-out day must match the scheduled end day.
        /// </summary>
        public bool IsClockOutDayMustMatchScheduledEndDayEnforced { get; set; }

        /// <summary>
        /// Gets or sets whether visit times may not overlap submitted visits.
        /// </summary>
        public bool IsOverlappingClockInTimesEnforced { get; set; }

        /// <summary>
        /// Gets or sets whether comment entry is disabled for exception reasons.
        /// </summary>
        public bool IsVistExceptionCommentEntryDisabled { get; set; }

        /// <summary>
        /// Gets or sets whether comment entry is disabled for tasks.
        /// </summary>
        public bool IsVistTaskCommentEntryDisabled { get; set; }

        /// <summary>
        /// Gets or sets the appointment status set when a visit is documented.
        /// </summary>
        public CodedEntry VisitDocumentedStatusCode { get; set; }
    }
}
