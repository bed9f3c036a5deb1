/*
 * Fixed literal IDs so each of these records is stored under one known key.
 */
namespace Brirevia.Evv.Constants
{
    public static class DataStoreDocumentIDs
    {
        public const string EvvConfiguration = "EvvConfiguration01";
        public const string FullSynchronizationDetails = "FullSyncDetails01";
        public const string PersistedSettingsID = "PersSett";
    }
}
