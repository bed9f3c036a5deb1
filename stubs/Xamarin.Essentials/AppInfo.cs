// Stand-in for Xamarin.Essentials' AppInfo (the served package only throws on netstandard). On a phone the app's
// manifest gives these; here the platform part sets them through the phone stand-in at start.
namespace Xamarin.Essentials
{
    /// <summary>
    /// The installed app's name and version.
    /// </summary>
    public static class AppInfo
    {
        /// <summary>
        /// The app's display name.
        /// </summary>
        public static string Name { get; set; }

        /// <summary>
        /// The app's package name.
        /// </summary>
        public static string PackageName { get; set; }

        /// <summary>
        /// The app's version, e.g. "1.0.0".
        /// </summary>
        public static string VersionString { get; set; }

        /// <summary>
        /// The app's build number.
        /// </summary>
        public static string BuildString { get; set; }
    }
}
