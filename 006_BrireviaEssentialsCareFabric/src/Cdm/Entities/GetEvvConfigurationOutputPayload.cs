namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The output of the GetEvvConfiguration message.
    /// </summary>
    public class GetEvvConfigurationOutputPayload
    {
        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        public EvvConfiguration SelectedEvvConfiguration { get; set; }
    }
}
