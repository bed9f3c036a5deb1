using System.Collections.Generic;

namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// A validation rule whose exception needs a reason.
    /// </summary>
    public class EvvExceptionRule
    {
        /// <summary>
        /// Gets or sets whether the rule is enforced.
        /// </summary>
        public bool IsEnforced { get; set; }

        /// <summary>
        /// Gets or sets whether comment entry is disabled.
        /// </summary>
        public bool IsCommentEntryDisabled { get; set; }

        /// <summary>
        /// Gets or sets the reasons for an exception.
        /// </summary>
        public List<ValidationCodedEntry> ExceptionReasonCodes { get; set; }
    }
}
