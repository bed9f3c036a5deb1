namespace Brirevia.Essentials.CareFabric.Sdk.Enumerations
{
    /// <summary>
    /// The kind of a message sent to the CareFabric steward service.
    /// </summary>
    public enum MessageType : int
    {
        /// <summary>
        /// Denotes a message that reads data.
        /// </summary>
        Query,

        /// <summary>
        /// Denotes a message that starts an action.
        /// </summary>
        Invoke,

        /// <summary>
        /// Denotes a message that delivers a payload of data.
        /// </summary>
        PayloadType,

        /// <summary>
        /// Denotes a message sent as a web request.
        /// </summary>
        Web,

        /// <summary>
        /// Denotes a message sent to the services API.
        /// </summary>
        ServicesApi,

        /// <summary>
        /// Denotes a message sent as a REST message.
        /// </summary>
        RestMessage,
    }
}
