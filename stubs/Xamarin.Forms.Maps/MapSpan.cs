// Stand-in for Xamarin.Forms.Maps' MapSpan: the part of the earth a map shows.
using System;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// The part of the earth a map shows: a centre and its height and width in degrees.
    /// </summary>
    public class MapSpan
    {
        private const double EarthRadiusMeters = 6371000;

        /// <summary>
        /// Creates the span around <paramref name="center"/>, <paramref name="latitudeDegrees"/> high and
        /// <paramref name="longitudeDegrees"/> wide.
        /// </summary>
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        /// <summary>
        /// The centre.
        /// </summary>
        public Position Center { get; }

        /// <summary>
        /// The height in degrees.
        /// </summary>
        public double LatitudeDegrees { get; }

        /// <summary>
        /// The width in degrees.
        /// </summary>
        public double LongitudeDegrees { get; }

        /// <summary>
        /// The span that reaches <paramref name="radius"/> from <paramref name="center"/> each way.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeDegrees = 2 * radius.Meters / EarthRadiusMeters * 180 / Math.PI;
            // A degree of longitude shrinks with the cosine of the latitude.
            var longitudeDegrees = latitudeDegrees / Math.Max(Math.Cos(center.Latitude * Math.PI / 180), 1e-6);
            return new MapSpan(center, latitudeDegrees, Math.Min(longitudeDegrees, 360));
        }
    }
}
