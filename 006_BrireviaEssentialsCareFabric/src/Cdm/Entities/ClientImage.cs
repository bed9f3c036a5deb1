namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The picture of a client.
    /// </summary>
    public class ClientImage
    {
        /// <summary>
        /// Gets or sets the client ID.
        /// </summary>
        public CareFabricID ClientID { get; set; }

        /// <summary>
        /// Gets or sets the image, base64 encoded.
        /// </summary>
        public string EncodedImage { get; set; }
    }
}
