// Stand-in for Xamarin.Essentials' VersionTracking (the served package only throws on netstandard).
namespace Xamarin.Essentials
{
    /// <summary>
    /// The versions of the app on this device.
    /// </summary>
    public static class VersionTracking
    {
        /// <summary>
        /// The version running now.
        /// </summary>
        public static string CurrentVersion => AppInfo.VersionString;

        /// <summary>
        /// The build running now.
        /// </summary>
        public static string CurrentBuild => AppInfo.BuildString;
    }
}
