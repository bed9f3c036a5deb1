using System.Collections.Generic;

namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The tasks of a client.
    /// </summary>
    public class EvvClientTaskList
    {
        /// <summary>
        /// Gets or sets the client ID.
        /// </summary>
        public CareFabricID ClientID { get; set; }

        /// <summary>
        /// Gets or sets the tasks.
        /// </summary>
        public List<EvvNotedCodedEntry> TaskCodes { get; set; }

        /// <summary>
        /// Gets or sets the reasons a task may be not performed.
        /// </summary>
        public List<ValidationCodedEntry> TaskExceptionReasonCodes { get; set; }
    }
}
