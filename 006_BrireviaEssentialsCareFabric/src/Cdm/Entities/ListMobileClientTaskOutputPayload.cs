using System.Collections.Generic;

namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The output of the ListMobileClientTask message.
    /// </summary>
    public class ListMobileClientTaskOutputPayload
    {
        /// <summary>
        /// Gets or sets the tasks of each client.
        /// </summary>
        public List<EvvClientTaskList> EvvClientTasks { get; set; }
    }
}
