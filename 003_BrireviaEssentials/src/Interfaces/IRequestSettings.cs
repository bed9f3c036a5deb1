namespace Brirevia.Essentials.Interfaces
{
    /// <summary>
    /// This interface contains settings for the request.
    /// </summary>
    public interface IRequestSettings
    {
        /// <summary>
        /// Gets or sets the number of allowed retries of the request.
        /// </summary>
        int NumberOfRetries { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the request should retry if it is unsuccessful.
        /// </summary>
        bool RetryIfUnsuccessful { get; set; }
    }
}
