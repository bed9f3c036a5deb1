using System;

namespace Brirevia.Essentials.Interfaces
{
    /// <summary>
    /// Contains the settings for how to execution some code.
    /// </summary>
    public interface IExecutionSettings
    {
        /// <summary>
        /// Gets or sets the number of retries allowed.
        /// </summary>
        int NumberOfRetries { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a retry should occur if unsuccessful.
        /// </summary>
        bool RetryIfUnsuccessful { get; set; }

        /// <summary>
        /// Gets or sets the timeout.
        /// </summary>
        TimeSpan Timeout { get; set; }

        /// <summary>
        /// Gets or sets the time to wait between retries.
        /// </summary>
        TimeSpan WaitTimeBetweenRetries { get; set; }
    }
}
