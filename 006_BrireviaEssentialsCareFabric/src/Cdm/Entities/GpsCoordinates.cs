namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// A position in degrees.
    /// </summary>
    public class GpsCoordinates
    {
        /// <summary>
        /// Gets or sets the latitude.
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Gets or sets the longitude.
        /// </summary>
        public double Longitude { get; set; }
    }
}
