// Stand-in for Plugin.LatestVersion's CrossLatestVersion: asks the app's store (the App Store lookup on iOS, the
// Google Play page elsewhere) for the published version of the installed package (Xamarin.Essentials' AppInfo).
using System;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;

namespace Plugin.LatestVersion
{
    /// <summary>
    /// The app's version check.
    /// </summary>
    public static class CrossLatestVersion
    {
        /// <summary>
        /// The version check.
        /// </summary>
        public static ILatestVersion Current { get; } = new StoreVersion();

        private sealed class StoreVersion : ILatestVersion
        {
            private static readonly HttpClient Http = new HttpClient();

            public async Task<string> GetLatestVersionNumber()
            {
                var package = Uri.EscapeDataString(AppInfo.PackageName);
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    var lookup = JObject.Parse(await Http.GetStringAsync("https://itunes.apple.com/lookup?bundleId=" + package));
                    return (string)lookup["results"]?.FirstOrDefault()?["version"];
                }

                var page = await Http.GetStringAsync("https://play.google.com/store/apps/details?id=" + package);
                var match = Regex.Match(page, @"<span class=""htlgb"">\s*(\d+(\.\d+)*)\s*</span>");
                return match.Success ? match.Groups[1].Value : null;
            }

            public async Task<bool> IsUsingLatestVersion()
            {
                var latest = await GetLatestVersionNumber();
                return latest == null || CompareVersions(AppInfo.VersionString, latest) >= 0;
            }

            private static int CompareVersions(string left, string right)
            {
                var leftParts = left.Split('.');
                var rightParts = right.Split('.');
                for (var i = 0; i < Math.Max(leftParts.Length, rightParts.Length); i++)
                {
                    // A missing or non-numeric part counts as 0, so 1.0 equals 1.0.0.
                    int.TryParse(i < leftParts.Length ? leftParts[i] : "0", out var l);
                    int.TryParse(i < rightParts.Length ? rightParts[i] : "0", out var r);
                    if (l != r)
                    {
                        return l.CompareTo(r);
                    }
                }

                return 0;
            }
        }
    }
}
