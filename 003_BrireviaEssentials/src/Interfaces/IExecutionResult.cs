using System.Collections.Generic;

namespace Brirevia.Essentials.Interfaces
{
    /// <summary>
    /// This interface defines the common information returned after executing some code.
    /// </summary>
    public interface IExecutionResult
    {
        /// <summary>
        /// Gets or sets a list of attempts that were made during execution.
        /// </summary>
        List<IExecutionAttempt> Attempts { get; set; }

        /// <summary>
        /// Gets or sets the data returned.
        /// </summary>
        object Data { get; set; }

        /// <summary>
        /// Gets or sets a list of details.
        /// </summary>
        List<string> Details { get; set; }

        /// <summary>
        /// Gets or sets a message related to the result.
        /// </summary>
        string Message { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the execution was successful.
        /// </summary>
        bool WasSuccessful { get; set; }
    }
}
