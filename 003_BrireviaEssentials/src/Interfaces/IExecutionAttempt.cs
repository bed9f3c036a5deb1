using System;

namespace Brirevia.Essentials.Interfaces
{
    /// <summary>
    /// This interface defines an attempt to execute code.
    /// </summary>
    public interface IExecutionAttempt
    {
        /// <summary>
        /// Gets or sets the number of this execution attempt.
        /// </summary>
        int Attempt { get; set; }

        /// <summary>
        /// Gets or sets the category associated with the execution.
        /// </summary>
        string Category { get; set; }

        /// <summary>
        /// Gets or sets the end time of when the execution stopped.
        /// </summary>
        DateTimeOffset EndTime { get; set; }

        /// <summary>
        /// Gets or sets the message of the execution attempt.
        /// </summary>
        string Message { get; set; }

        /// <summary>
        /// Gets the duration of the execution attempt.
        /// </summary>
        TimeSpan RunDuration { get; }

        /// <summary>
        /// Gets or sets the start time of when the execution began.
        /// </summary>
        DateTimeOffset StartTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the execution was successful.
        /// </summary>
        bool WasSuccessful { get; set; }
    }
}
