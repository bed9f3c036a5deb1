namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// A postal address with its position.
    /// </summary>
    public class Address
    {
        /// <summary>
        /// Gets or sets the first street line.
        /// </summary>
        public string Street1 { get; set; }

        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// Gets or sets the state code, e.g. "TX".
        /// </summary>
        public string StateCode { get; set; }

        /// <summary>
        /// Gets or sets the zip code.
        /// </summary>
        public string ZipCode { get; set; }

        /// <summary>
        /// Gets or sets the country code.
        /// </summary>
        public string CountryCode { get; set; }

        /// <summary>
        /// Gets the city, state code and zip code as one line, e.g. "Austin, TX 78701".
        /// </summary>
        public string CityStateZip => $"{City}, {StateCode} {ZipCode}".Trim(' ', ',');

        /// <summary>
        /// Gets or sets the latitude, when known.
        /// </summary>
        public float? Latitude { get; set; }

        /// <summary>
        /// Gets or sets the longitude, when known.
        /// </summary>
        public float? Longitude { get; set; }
    }
}
