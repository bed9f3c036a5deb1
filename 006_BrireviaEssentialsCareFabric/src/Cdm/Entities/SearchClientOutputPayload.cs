using System.Collections.Generic;

namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The output of the SearchClient message.
    /// </summary>
    public class SearchClientOutputPayload
    {
        /// <summary>
        /// Gets or sets the clients found.
        /// </summary>
        public List<ClientSummary> SearchResults { get; set; }
    }
}
