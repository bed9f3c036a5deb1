using System.Collections.Generic;

namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The rule for a late or missed visit.
    /// </summary>
    public class EvvLateOrMissedVisitRule
    {
        /// <summary>
        /// Gets or sets the reasons.
        /// </summary>
        public List<ValidationCodedEntry> ReasonCodes { get; set; }

        /// <summary>
        /// Gets or sets the actions.
        /// </summary>
        public List<CodedEntry> ActionCodes { get; set; }

        /// <summary>
        /// Gets or sets the minutes after the scheduled start past which the rule applies.
        /// </summary>
        public int AppliesIfAfterMinutes { get; set; }
    }
}
