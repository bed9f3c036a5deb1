using System.Collections.Generic;

namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The output of the ListEvvValidationCriteria message.
    /// </summary>
    public class ListEvvValidationCriteriaOutputPayload
    {
        /// <summary>
        /// Gets or sets the details of the appointments.
        /// </summary>
        public List<EvvAppointmentDetails> EvvAppointmentDetails { get; set; }

        /// <summary>
        /// Gets or sets the validation criteria they refer to.
        /// </summary>
        public List<EvvValidationCriteria> EvvValidationCriterias { get; set; }
    }
}
