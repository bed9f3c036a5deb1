namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// A task code with its note.
    /// </summary>
    public class EvvNotedCodedEntry : CodedEntry
    {
        /// <summary>
        /// Gets or sets the note of the task.
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Gets or sets whether comment entry is disabled for this task when validating.
        /// </summary>
        public bool? IsValidationCommentEntryDisabled { get; set; }
    }
}
