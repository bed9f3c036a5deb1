using System.Collections.Generic;

namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The input of the ListEvvValidationCriteria message.
    /// </summary>
    public class ListEvvValidationCriteriaInputPayload
    {
        /// <summary>
        /// Gets or sets the appointment IDs.
        /// </summary>
        public List<CareFabricID> AppointmentIDs { get; set; }
    }
}
