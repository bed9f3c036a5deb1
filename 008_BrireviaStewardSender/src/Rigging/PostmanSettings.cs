using System.Threading;

namespace Brirevia.StewardSender.Rigging
{
    /// <summary>
    /// The settings <see cref="Postman"/> sends each message with. One instance is shared, and the sender
    /// updates it before each send.
    /// </summary>
    public class PostmanSettings
    {
        private SemaphoreSlim throttle;

        /// <summary>
        /// Gets or sets the bearer token sent with each message.
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// Gets or sets the name of the sending application.
        /// </summary>
        public string ApplicationName { get; set; }

        /// <summary>
        /// Gets or sets the version of the sending application.
        /// </summary>
        public string ApplicationVersion { get; set; }

        /// <summary>
        /// Gets or sets the id of the sending instance.
        /// </summary>
        public string InstanceID { get; set; }

        /// <summary>
        /// Gets or sets how many requests may run at once across everyone sharing these settings; set it before the first send.
        /// </summary>
        public int MaximumNumberOfConcurrentHttpRequests { get; set; }

        /// <summary>
        /// Gets or sets the scope the messages belong to.
        /// </summary>
        public string ScopeID { get; set; }

        /// <summary>
        /// Gets or sets the URL of the steward service the messages are posted to.
        /// </summary>
        public string StewardServiceUrl { get; set; }

        /// <summary>
        /// Gets or sets the id of the sending user.
        /// </summary>
        public string UserID { get; set; }

        /// <summary>
        /// Gets the gate that keeps the number of running requests within <see cref="MaximumNumberOfConcurrentHttpRequests"/>.
        /// </summary>
        internal SemaphoreSlim Throttle => LazyInitializer.EnsureInitialized(ref throttle, () => new SemaphoreSlim(MaximumNumberOfConcurrentHttpRequests));
    }
}
