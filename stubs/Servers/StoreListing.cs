// Stands in for the app's listing on the Apple App Store and Google Play (data/settings.json).
namespace Servers
{
    /// <summary>
    /// The app as the stores publish it.
    /// </summary>
    public class StoreListing
    {
        /// <summary>Gets or sets the package name (bundle ID).</summary>
        public string PackageName { get; set; }

        /// <summary>Gets or sets the app's store name.</summary>
        public string TrackName { get; set; }

        /// <summary>Gets or sets the published version.</summary>
        public string PublishedVersion { get; set; }

        /// <summary>Gets or sets the Apple App Store page of the app.</summary>
        public string AppleTrackViewUrl { get; set; }
    }
}
