using System;
using Brirevia.Essentials.Enumerations;

namespace Brirevia.Essentials.Interfaces
{
    /// <summary>
    /// This interface defines an attempt made during a request.
    /// </summary>
    public interface IRequestAttempt
    {
        /// <summary>
        /// Gets or sets the number of this attempt.
        /// </summary>
        int Attempt { get; set; }

        /// <summary>
        /// Gets or sets the category associated with the request
        /// </summary>
        string Category { get; set; }

        /// <summary>
        /// Gets or sets the end time of the request.
        /// </summary>
        DateTimeOffset EndTime { get; set; }

        /// <summary>
        /// Gets or sets the message related to the attempt.
        /// </summary>
        string Message { get; set; }

        /// <summary>
        /// Gets the duration of the attempt.
        /// </summary>
        TimeSpan RunDuration { get; }

        /// <summary>
        /// Gets or sets the start time of the request.
        /// </summary>
        DateTimeOffset StartTime { get; set; }

        /// <summary>
        /// Gets or sets the status of the attempt.
        /// </summary>
        ExecutionStatus Status { get; set; }
    }
}
