// Stand-in for Xamarin.Essentials' MapLaunchOptions (the served package only throws on netstandard).
namespace Xamarin.Essentials
{
    /// <summary>
    /// How the maps app shows a place.
    /// </summary>
    public class MapLaunchOptions
    {
        /// <summary>
        /// The name shown for the place.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// How to route there.
        /// </summary>
        public NavigationMode NavigationMode { get; set; }
    }
}
