namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The answer of the CareFabric steward proxy to one message.
    /// </summary>
    public class CareFabricProxyResponse
    {
        /// <summary>
        /// Gets or sets the proxy status code: "S" when done, "O" when queued by the service, "R" when rejected.
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets the proxy's message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the JSON text of the output payload.
        /// </summary>
        public string Payload { get; set; }
    }
}
