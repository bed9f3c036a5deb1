using System.Collections.Generic;

namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The input of the DocumentEvvVisits message.
    /// </summary>
    public class DocumentEvvVisitsInputPayload
    {
        /// <summary>
        /// Gets or sets the visits.
        /// </summary>
        public List<EvvVisit> IncomingEvvVisits { get; set; }
    }
}
