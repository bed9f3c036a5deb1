// Stand-in for Plugin.LatestVersion's ILatestVersion: what the version check offers.
using System.Threading.Tasks;

namespace Plugin.LatestVersion
{
    /// <summary>
    /// Compares the installed app with the version its store publishes.
    /// </summary>
    public interface ILatestVersion
    {
        /// <summary>
        /// The version the store publishes; null when the store does not list the app.
        /// </summary>
        Task<string> GetLatestVersionNumber();

        /// <summary>
        /// Whether the installed version is at least the one the store publishes.
        /// </summary>
        Task<bool> IsUsingLatestVersion();
    }
}
