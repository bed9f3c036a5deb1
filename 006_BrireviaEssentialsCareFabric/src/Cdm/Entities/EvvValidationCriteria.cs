namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The rules a visit is validated against.
    /// </summary>
    public class EvvValidationCriteria
    {
        /// <summary>
        /// Gets or sets the criteria ID.
        /// </summary>
        public CareFabricID EvvValidationCriteriaID { get; set; }

        /// <summary>
        /// Gets or sets the clock-in rules.
        /// </summary>
        public EvvValidationCriteriaDetails ClockInDetails { get; set; }

        /// <summary>
        /// Gets or sets the clock-out rules.
        /// </summary>
        public EvvValidationCriteriaDetails ClockOutDetails { get; set; }

        /// <summary>
        /// Gets or sets the late visit rule.
        /// </summary>
        public EvvLateOrMissedVisitRule LateVisitRule { get; set; }

        /// <summary>
        /// Gets or sets the missed visit rule.
        /// </summary>
        public EvvLateOrMissedVisitRule MissedVisitRule { get; set; }

        /// <summary>
        /// Gets or sets the client signature rule.
        /// </summary>
        public EvvExceptionRule SignatureRule { get; set; }

        /// <summary>
        /// Gets or sets the task rule.
        /// </summary>
        public EvvExceptionRule TaskRule { get; set; }
    }
}
