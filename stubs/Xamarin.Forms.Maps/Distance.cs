// Stand-in for Xamarin.Forms.Maps' Distance: a length on the earth.
namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A length on the earth.
    /// </summary>
    public struct Distance
    {
        private const double MetersPerMile = 1609.344;

        private Distance(double meters)
        {
            Meters = meters;
        }

        /// <summary>
        /// The length in meters.
        /// </summary>
        public double Meters { get; }

        /// <summary>
        /// The length of <paramref name="miles"/> miles.
        /// </summary>
        public static Distance FromMiles(double miles)
        {
            return new Distance(miles * MetersPerMile);
        }
    }
}
