namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The output of the GetClientImage message.
    /// </summary>
    public class GetClientImageOutputPayload
    {
        /// <summary>
        /// Gets or sets the client's picture.
        /// </summary>
        public ClientImage SelectedClientImage { get; set; }
    }
}
