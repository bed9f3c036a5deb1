using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brirevia.Essentials.CouchbaseLite.Interfaces;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Couchbase.Lite;

namespace Brirevia.Essentials.CouchbaseLite.Rigging
{
    /// <summary>
    /// A document store over one Couchbase Lite database. Each document is kept as JSON under the id
    /// "collection::id", so the same id can be used in several collections. Calls run one at a time and
    /// complete synchronously, and a failure comes back in the response instead of being thrown.
    /// </summary>
    public class CouchbaseDataService : ICouchbaseDataService
    {
        private const string Separator = "::";
        private readonly object gate = new object();
        private readonly ISerializer serializer;
        private Database database;
        private bool isClosed;

        /// <summary>
        /// Initializes a new instance of the <see cref="CouchbaseDataService"/> class.
        /// </summary>
        /// <param name="database">The open database to store documents in</param>
        /// <param name="serializer">The serializer for the documents</param>
        public CouchbaseDataService(Database database, ISerializer serializer)
        {
            this.database = database;
            this.serializer = serializer;
        }

        /// <inheritdoc/>
        public Task<IResponse> CloseDatabaseAsync()
        {
            var response = Execute(db =>
            {
                db.Close();
                isClosed = true;
                return true;
            }).Result;
            return Task.FromResult<IResponse>(new Response(response.Status, response.Message));
        }

        /// <inheritdoc/>
        public Task<IResponse<int>> DeleteAllAsync(string collectionName) => Execute(db => Delete(db, KeysOf(db, collectionName)));

        /// <inheritdoc/>
        public Task<IResponse<int>> DeleteAllDocumentsAsync() => Execute(db => Delete(db, db.GetDocumentIds()));

        /// <inheritdoc/>
        public Task<IResponse<string>> DeleteAsync(string collectionName, string id) => Execute(db =>
        {
            db.DeleteDocument(collectionName + Separator + id);
            return id;
        });

        /// <inheritdoc/>
        public Task<IResponse<List<T>>> GetAllAsync<T>(string collectionName) where T : class =>
            Execute(db => KeysOf(db, collectionName).Select(key => serializer.ToObjectFromJson<T>(db.GetDocument(key))).ToList());

        /// <inheritdoc/>
        public Task<IResponse<T>> GetAsync<T>(string collectionName, string id) where T : class =>
            Execute(db => serializer.ToObjectFromJson<T>(db.GetDocument(collectionName + Separator + id)));

        /// <inheritdoc/>
        public Task<IResponse<Dictionary<string, int>>> GetCollectionCountsAsync() => Execute(db => db.GetDocumentIds()
            .GroupBy(key => key.Substring(0, key.IndexOf(Separator, StringComparison.Ordinal)))
            .ToDictionary(group => group.Key, group => group.Count()));

        /// <inheritdoc/>
        public Task<IResponse<string>> UpsertAsync<T>(string collectionName, T value, string id = null) => Execute(db =>
        {
            id = id ?? Guid.NewGuid().ToString();
            db.SaveDocument(collectionName + Separator + id, serializer.ToJsonString(value));
            return id;
        });

        private static int Delete(Database db, IEnumerable<string> keys)
        {
            var deleted = keys.ToList();
            deleted.ForEach(db.DeleteDocument);
            return deleted.Count;
        }

        private static IEnumerable<string> KeysOf(Database db, string collectionName) =>
            db.GetDocumentIds().Where(key => key.StartsWith(collectionName + Separator, StringComparison.Ordinal));

        /// <summary>
        /// Runs an action on the database, first opening it again when it was closed.
        /// </summary>
        private Task<IResponse<T>> Execute<T>(Func<Database, T> action)
        {
            try
            {
                lock (gate)
                {
                    if (isClosed)
                    {
                        database = new Database(database.Name, database.Config);
                        isClosed = false;
                    }

                    return Task.FromResult<IResponse<T>>(new Response<T>(ExecutionStatus.Success, action(database)));
                }
            }
            catch (Exception ex)
            {
                return Task.FromResult<IResponse<T>>(new Response<T>(ExecutionStatus.Exception, default, ex.Message));
            }
        }
    }
}
