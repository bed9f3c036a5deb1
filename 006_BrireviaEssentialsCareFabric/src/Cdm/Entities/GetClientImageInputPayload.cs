namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The input of the GetClientImage message.
    /// </summary>
    public class GetClientImageInputPayload
    {
        /// <summary>
        /// Gets or sets the client ID.
        /// </summary>
        public CareFabricID RequestedClientID { get; set; }
    }
}
