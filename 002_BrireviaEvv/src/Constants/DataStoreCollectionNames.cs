/*
 * Collection names for the local data store, grouped by the comments into app and message
 * collections. Most values come from nameof and equal their constant names.
 */
namespace Brirevia.Evv.Constants
{
    public static class DataStoreCollectionNames
    {
        //App Collection Names
        public const string ClientImages = nameof(ClientImages);
        public const string ClientSummaries = nameof(ClientSummaries);
        public const string ClientTasks = nameof(ClientTasks);
        public const string EvvAppointmentDetails = nameof(EvvAppointmentDetails);
        /// <summary>
        /// Stored as "Configuration", not its identifier, so renaming this constant leaves the
        /// stored collection name unchanged.
        /// </summary>
        public const string EvvConfiguration = "Configuration";
        public const string EvvValidationCriteria = nameof(EvvValidationCriteria);
        public const string EvvVisits = nameof(EvvVisits);
        public const string FullSyncDetails = nameof(FullSyncDetails);
        public const string MobileAppointments = nameof(MobileAppointments);
        public const string PersistedSettings = nameof(PersistedSettings);
        public const string ScheduleItem = nameof(ScheduleItem);
        

        //Messages Collection Names
        public const string QueuedMessages = "Messages.Queued";
        public const string SubmittedDetails = "Messages.Details";
        public const string SubmittedMessages = "Messages.Submitted";
    }
}
