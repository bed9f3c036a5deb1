using System.Collections.Generic;

namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The input of the ListMobileClientTask message.
    /// </summary>
    public class ListMobileClientTaskInputPayload
    {
        /// <summary>
        /// Gets or sets the client IDs.
        /// </summary>
        public List<CareFabricID> ClientIDs { get; set; }
    }
}
