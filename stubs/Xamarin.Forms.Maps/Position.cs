// Stand-in for Xamarin.Forms.Maps' Position: a point on the earth.
namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A point on the earth, in degrees.
    /// </summary>
    public struct Position
    {
        /// <summary>
        /// Creates the position at <paramref name="latitude"/>, <paramref name="longitude"/>.
        /// </summary>
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>
        /// Degrees north.
        /// </summary>
        public double Latitude { get; }

        /// <summary>
        /// Degrees east.
        /// </summary>
        public double Longitude { get; }
    }
}
