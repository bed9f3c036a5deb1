// Stand-in for Xamarin.Essentials' Geolocation (the served package only throws on netstandard). The device's last fix
// is set by the phone stand-in.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The device's GPS.
    /// </summary>
    public static class Geolocation
    {
        /// <summary>
        /// The last fix the GPS made, or null when it has none (set by the phone).
        /// </summary>
        public static Location LastKnownLocation { get; set; }

        /// <summary>
        /// Returns the last fix, or null when there is none.
        /// </summary>
        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(LastKnownLocation);
    }
}
