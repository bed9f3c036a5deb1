using System.Collections.Generic;
using System.Threading.Tasks;
using Brirevia.Essentials.Interfaces;

namespace Brirevia.Essentials.CouchbaseLite.Interfaces
{
    /// <summary>
    /// This interface defines a document store over one Couchbase Lite database, with documents addressed by collection name and id.
    /// </summary>
    public interface ICouchbaseDataService
    {
        /// <summary>
        /// Closes the database; the next call opens it again.
        /// </summary>
        /// <returns>A response</returns>
        Task<IResponse> CloseDatabaseAsync();

        /// <summary>
        /// Deletes every document of a collection.
        /// </summary>
        /// <param name="collectionName">The name of the collection</param>
        /// <returns>The number of documents deleted</returns>
        Task<IResponse<int>> DeleteAllAsync(string collectionName);

        /// <summary>
        /// Deletes every document of the database.
        /// </summary>
        /// <returns>The number of documents deleted</returns>
        Task<IResponse<int>> DeleteAllDocumentsAsync();

        /// <summary>
        /// Deletes one document.
        /// </summary>
        /// <param name="collectionName">The name of the collection</param>
        /// <param name="id">The id of the document</param>
        /// <returns>The id of the document</returns>
        Task<IResponse<string>> DeleteAsync(string collectionName, string id);

        /// <summary>
        /// Gets every document of a collection.
        /// </summary>
        /// <typeparam name="T">The document type</typeparam>
        /// <param name="collectionName">The name of the collection</param>
        /// <returns>The documents; an empty list when there are none</returns>
        Task<IResponse<List<T>>> GetAllAsync<T>(string collectionName) where T : class;

        /// <summary>
        /// Gets one document.
        /// </summary>
        /// <typeparam name="T">The document type</typeparam>
        /// <param name="collectionName">The name of the collection</param>
        /// <param name="id">The id of the document</param>
        /// <returns>The document; null when there is none</returns>
        Task<IResponse<T>> GetAsync<T>(string collectionName, string id) where T : class;

        /// <summary>
        /// Counts the documents of each collection that has any.
        /// </summary>
        /// <returns>The document count by collection name</returns>
        Task<IResponse<Dictionary<string, int>>> GetCollectionCountsAsync();

        /// <summary>
        /// Saves a document, replacing any with the same collection and id.
        /// </summary>
        /// <typeparam name="T">The document type</typeparam>
        /// <param name="collectionName">The name of the collection</param>
        /// <param name="value">The document</param>
        /// <param name="id">The id of the document; a new one is made when null</param>
        /// <returns>The id of the document</returns>
        Task<IResponse<string>> UpsertAsync<T>(string collectionName, T value, string id = null);
    }
}
