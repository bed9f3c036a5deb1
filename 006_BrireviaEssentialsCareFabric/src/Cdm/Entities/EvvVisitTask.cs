namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// A task of a visit.
    /// </summary>
    public class EvvVisitTask
    {
        /// <summary>
        /// Gets or sets the task.
        /// </summary>
        public EvvNotedCodedEntry TaskCode { get; set; }

        /// <summary>
        /// Gets or sets whether the task was performed.
        /// </summary>
        public bool WasPerformed { get; set; }

        /// <summary>
        /// Gets or sets the comments on the task.
        /// </summary>
        public string Comments { get; set; }

        /// <summary>
        /// Gets or sets the reason the task was not performed.
        /// </summary>
        public CodedEntry NotPerformedExceptionReasonCode { get; set; }

        /// <summary>
        /// Gets or sets the comments on why the task was not performed.
        /// </summary>
        public string NotPerformedExceptionReasonComments { get; set; }
    }
}
