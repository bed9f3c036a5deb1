// Stand-in for Xamarin.Essentials' Map (the served package only throws on netstandard). There is no maps app on the
// phone stand-in, so it prints the place it was asked to show.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The device's maps app.
    /// </summary>
    public static class Map
    {
        /// <summary>
        /// Shows <paramref name="location"/> in the maps app.
        /// </summary>
        public static Task OpenAsync(Location location, MapLaunchOptions options) => Open(location.ToString(), options);

        /// <summary>
        /// Shows <paramref name="placemark"/> in the maps app.
        /// </summary>
        public static Task OpenAsync(Placemark placemark, MapLaunchOptions options) => Open(placemark.ToString(), options);

        private static Task Open(string place, MapLaunchOptions options)
        {
            Console.WriteLine($"[phone] maps open {options?.Name} at {place}, navigation {options?.NavigationMode}");
            return Task.CompletedTask;
        }
    }
}
