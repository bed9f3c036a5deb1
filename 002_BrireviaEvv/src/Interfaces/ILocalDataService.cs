/*
 * Device-side storage contract in which every operation is scoped by a DataSourceType, and all but
 * the two whole-source calls (delete-all-documents and collection counts) also take a collection
 * name such as those in DataStoreCollectionNames. Each result comes wrapped in an IResponse.
 */
using Brirevia.Essentials.Interfaces;
using Brirevia.Evv.Enumerations;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brirevia.Evv.Interfaces
{
    public interface ILocalDataService
    {
        Task<IResponse<int>> DeleteAllAsync(DataSourceType dataSourceType, string collectionName);
        Task<IResponse<int>> DeleteAllDocumentsAsync(DataSourceType dataSourceType);
        Task<IResponse<string>> DeleteAsync(DataSourceType dataSourceType, string collectionName, string id);
        Task<IResponse<List<T>>> GetAllAsync<T>(DataSourceType dataSourceType, string collectionName) where T : class;
        Task<IResponse<T>> GetAsync<T>(DataSourceType dataSourceType, string collectionName, string id) where T : class;
        Task<IResponse<Dictionary<string, int>>> GetCollectionCountsAsync(DataSourceType dataSourceType);
        /// <summary>
        /// The id is optional, so a caller may upsert without passing a key.
        /// </summary>
        Task<IResponse<string>> UpsertAsync<T>(DataSourceType dataSourceType, string collectionName, T value,
            string id = default);
    }
}
