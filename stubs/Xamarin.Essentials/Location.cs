// Stand-in for Xamarin.Essentials' Location (the served package only throws on netstandard).
namespace Xamarin.Essentials
{
    /// <summary>
    /// A point on earth.
    /// </summary>
    public class Location
    {
        /// <summary>
        /// Creates a location at 0, 0.
        /// </summary>
        public Location()
        {
        }

        /// <summary>
        /// Creates a location at <paramref name="latitude"/>, <paramref name="longitude"/> (degrees).
        /// </summary>
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>
        /// Degrees north.
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Degrees east.
        /// </summary>
        public double Longitude { get; set; }

        /// <inheritdoc />
        public override string ToString() => $"Latitude: {Latitude}, Longitude: {Longitude}";
    }
}
