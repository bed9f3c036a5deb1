using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Couchbase.Lite;
using Brirevia.Essentials.CouchbaseLite.Rigging;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CouchbaseLite.Interfaces;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using Xamarin.Essentials;

namespace Brirevia.Evv.Services
{
    /// <summary>
    /// The service used to interact with local data
    /// </summary>
    public class LocalDataService : ILocalDataService
    {
        /* PRIVATE MEMBERS */
        private readonly CouchbaseDataService appDataService;
        /// <summary>
        /// Each of the three stores is its own Couchbase Lite database with its own service, so
        /// closing or wiping one leaves the other two untouched.
        /// </summary>
        private readonly CouchbaseDataService messagesDataService;
        private readonly CouchbaseDataService systemDataService;


        /* CONSTRUCTORS */

        /// <summary>
        /// Prefab constructor for the service interface
        /// </summary>
        /// <param name="serializer"></param>
        public LocalDataService(ISerializer serializer)
        {
            // Any failure while reading the key or opening a database is written to the console
            // and then rethrown, so a caller never gets a half-built service.
            try
            {
                // Create the database based on the secure storage key
                var databaseConfiguration = new DatabaseConfiguration();
                // The constructor cannot be async, so it blocks on the secure storage read with
                // Result; an exception from the read surfaces here and is caught by the handler
                // below.
                var encryptionKey = SecureStorage.GetAsync(AppInfrastructure.SecureStorageKeyForLocalDataSourceEncryptionKey).Result;
                // A missing, empty or whitespace-only key is treated as having no key at all,
                // which means any existing store can no longer be opened and must be rebuilt.
                if (string.IsNullOrWhiteSpace(encryptionKey))
                {
                    // Make sure we clear any existing databases since we are going to create a new encryption key
                    if (Database.Exists(AppInfrastructure.DbNameForApp, databaseConfiguration.Directory)) Database.Delete(AppInfrastructure.DbNameForApp, databaseConfiguration.Directory);
                    // All three databases share one key, so all three are deleted together;
                    // keeping one would leave a store that the new key cannot open.
                    if (Database.Exists(AppInfrastructure.DbNameForMessages, databaseConfiguration.Directory)) Database.Delete(AppInfrastructure.DbNameForMessages, databaseConfiguration.Directory);
                    if (Database.Exists(AppInfrastructure.DbNameForSystem, databaseConfiguration.Directory)) Database.Delete(AppInfrastructure.DbNameForSystem, databaseConfiguration.Directory);

                    // Create the encryption key and secure storage
                    encryptionKey = Guid.NewGuid().ToString();
                    // The key is only written to secure storage after the old databases are gone,
                    // and the constructor blocks until the write finishes so the databases below
                    // are never opened with a key that was not saved.
                    SecureStorage.SetAsync(AppInfrastructure.SecureStorageKeyForLocalDataSourceEncryptionKey, encryptionKey).Wait();
                }
                // One configuration object, and so one encryption key and directory, is shared by
                // the app, message and system databases.
                databaseConfiguration.EncryptionKey = new EncryptionKey(encryptionKey);

                // Create the database services and set it for the property
                appDataService = new CouchbaseDataService(new Database(AppInfrastructure.DbNameForApp, databaseConfiguration), serializer);
                // Opening a database that does not exist yet creates it, so a first run or a run
                // right after the reset above starts with empty encrypted stores.
                messagesDataService = new CouchbaseDataService(new Database(AppInfrastructure.DbNameForMessages, databaseConfiguration), serializer);
                systemDataService = new CouchbaseDataService(new Database(AppInfrastructure.DbNameForSystem, databaseConfiguration), serializer);
            }
            catch (Exception ex)
            {
                // Logged before rethrowing so the cause is still visible when the container only
                // reports a failed construction.
                Console.WriteLine(ex);
                throw;
            }
        }


        /* PUBLIC METHODS */

        /// <summary>
        /// A method to close all databases
        /// </summary>
        /// <returns>The first unsuccessful response, else the last one</returns>
        public async Task<IResponse> CloseAllDatabasesAsync()
        {
            // Closes run one after another in a fixed order; every close runs even when an
            // earlier one fails.
            IResponse appResponse = await CloseDatabaseAsync(DataSourceType.App);
            IResponse messagesResponse = await CloseDatabaseAsync(DataSourceType.Messages);
            IResponse systemResponse = await CloseDatabaseAsync(DataSourceType.System);
            return !appResponse.WasSuccessful() ? appResponse : !messagesResponse.WasSuccessful() ? messagesResponse : systemResponse;
        }

        /// <summary>
        /// A method to close the database
        /// </summary>
        /// <param name="dataSourceType">The data source type to close</param>
        /// <returns>A response</returns>
        public async Task<IResponse> CloseDatabaseAsync(DataSourceType dataSourceType)
        {
            // Each public method below forwards to the store chosen by GetDatabaseService and
            // returns that store's response without changing it.
            return await GetDatabaseService(dataSourceType).CloseDatabaseAsync();
        }

        /// <summary>
        /// A method to delete all specified records in the local data source that have a matching collection
        /// </summary>
        /// <param name="dataSourceType">The data source type to use</param>
        /// <param name="collectionName">The name of the collection</param>
        /// <returns>An integer value indicating the amount of records deleted</returns>
        public async Task<IResponse<int>> DeleteAllAsync(DataSourceType dataSourceType, string collectionName)
        {
            return await GetDatabaseService(dataSourceType).DeleteAllAsync(collectionName);
        }

        /// <summary>
        /// A method to delete all the contents of the local data source
        /// </summary>
        /// <param name="dataSourceType">The data source type to use</param>
        /// <returns>An integer value indicating the amount of records deleted</returns>
        public async Task<IResponse<int>> DeleteAllDocumentsAsync(DataSourceType dataSourceType)
        {
            return await GetDatabaseService(dataSourceType).DeleteAllDocumentsAsync();
        }

        /// <summary>
        /// A method to delete a single specified record to the local data source given its collection name and ID
        /// </summary>
        /// <param name="dataSourceType">The data source type to use</param>
        /// <param name="collectionName">The name of the collection</param>
        /// <param name="id">The unique ID of the collection</param>
        /// <returns>A response of the database record ID</returns>
        public async Task<IResponse<string>> DeleteAsync(DataSourceType dataSourceType, string collectionName, string id)
        {
            return await GetDatabaseService(dataSourceType).DeleteAsync(collectionName, id);
        }

        /// <summary>
        /// A method to get all the records for a given collection
        /// </summary>
        /// <typeparam name="T">The collection type</typeparam>
        /// <param name="dataSourceType">The data source type to use</param>
        /// <param name="collectionName">The name of the collection</param>
        /// <returns>A list of processed collection results</returns>
        public async Task<IResponse<List<T>>> GetAllAsync<T>(DataSourceType dataSourceType, string collectionName)
            where T : class
        {
            return await GetDatabaseService(dataSourceType).GetAllAsync<T>(collectionName);
        }

        /// <summary>
        /// A method to retrieve an entity
        /// </summary>
        /// <typeparam name="T">The entity type to deserialize to</typeparam>
        /// <param name="dataSourceType">The data source type to use</param>
        /// <param name="collectionName">The name of the collection</param>
        /// <param name="id">The unique identifier of the record</param>
        /// <returns>The serialized response</returns>
        public async Task<IResponse<T>> GetAsync<T>(DataSourceType dataSourceType, string collectionName, string id)
            where T : class
        {
            return await GetDatabaseService(dataSourceType).GetAsync<T>(collectionName, id);
        }

        /// <summary>
        /// A method to get all the collection counts for an entire database
        /// </summary>
        /// <param name="dataSourceType">The data source type to use</param>
        /// <returns>A response of the collection counts by collection name</returns>
        public async Task<IResponse<Dictionary<string, int>>> GetCollectionCountsAsync(DataSourceType dataSourceType)
        {
            return await GetDatabaseService(dataSourceType).GetCollectionCountsAsync();
        }

        /// <summary>
        /// Upsert a record into the local data source
        /// </summary>
        /// <typeparam name="T">The collection type</typeparam>
        /// <param name="dataSourceType">The data source type to use</param>
        /// <param name="collectionName">The collection name</param>
        /// <param name="value">the record value to upsert</param>
        /// <param name="id">The ID to set the record to</param>
        /// <returns>A response of the database record ID</returns>
        public async Task<IResponse<string>> UpsertAsync<T>(DataSourceType dataSourceType, string collectionName, T value, string id = null)
        {
            // A null id is passed straight through, so the underlying service decides how the
            // record id is set.
            return await GetDatabaseService(dataSourceType).UpsertAsync(collectionName, value, id);
        }

        /* PRIVATE METHODS */

        /// <summary>
        /// A method to get the data service to use based on the specified type
        /// </summary>
        /// <param name="dataServiceType"></param>
        /// <returns>The requested interface if value, else it will return the app service</returns>
        private ICouchbaseDataService GetDatabaseService(DataSourceType dataServiceType)
        {
            // Any value other than App, Messages or System falls back to the app store instead of
            // throwing, so a bad or newly added type reads and writes app data.
            switch (dataServiceType)
            {
                case DataSourceType.App:
                    return appDataService;
                case DataSourceType.Messages:
                    return messagesDataService;
                case DataSourceType.System:
                    return systemDataService;
                default:
                    return appDataService;
            }
        }
    }
}
