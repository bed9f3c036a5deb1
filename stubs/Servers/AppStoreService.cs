// Stands in for the app stores (VersionControlService): the iTunes lookup at https://itunes.apple.com/lookup?bundleId=...
// and the Google Play page at https://play.google.com/store/apps/details?id=..., publishing what data/settings.json says.
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    /// <summary>
    /// Publishes the app's version and store URL.
    /// </summary>
    public class AppStoreService
    {
        private readonly Func<ServerSettings> settings;

        /// <summary>
        /// Initializes a new instance of the <see cref="AppStoreService"/> class.
        /// </summary>
        /// <param name="settings">Reads the settings.</param>
        public AppStoreService(Func<ServerSettings> settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// Answers the iTunes lookup: no results for a bundle ID the store does not have.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The answer.</returns>
        public HttpResponseData HandleApple(HttpRequestData request)
        {
            if (request.Method != "GET" || request.Path != "/lookup")
            {
                return HttpResponseData.Text(404, "text/plain", "Not found");
            }

            var store = settings().Store;
            var results = new JArray();
            if (request.Query["bundleId"] == store.PackageName)
            {
                results.Add(new JObject
                {
                    ["bundleId"] = store.PackageName,
                    ["version"] = store.PublishedVersion,
                    ["trackViewUrl"] = store.AppleTrackViewUrl,
                    ["trackName"] = store.TrackName,
                });
            }

            return HttpResponseData.Json(200, new JObject { ["resultCount"] = results.Count, ["results"] = results }.ToString(Formatting.None));
        }

        /// <summary>
        /// Answers the Google Play details page: 404 for a package the store does not have.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The answer.</returns>
        public HttpResponseData HandleGoogle(HttpRequestData request)
        {
            var store = settings().Store;
            if (request.Method != "GET" || request.Path != "/store/apps/details" || request.Query["id"] != store.PackageName)
            {
                return HttpResponseData.Text(404, "text/html; charset=utf-8", "<html><body>Not found</body></html>");
            }

            var url = "https://play.google.com/store/apps/details?id=" + store.PackageName;
            return HttpResponseData.Text(
                200,
                "text/html; charset=utf-8",
                $"<html><head><title>{WebUtility.HtmlEncode(store.TrackName)} - Apps on Google Play</title></head><body>"
                + $"<h1>{WebUtility.HtmlEncode(store.TrackName)}</h1><div>Current Version</div><span class=\"htlgb\">{WebUtility.HtmlEncode(store.PublishedVersion)}</span>"
                + $"<a href=\"{WebUtility.HtmlEncode(url)}\">{WebUtility.HtmlEncode(url)}</a></body></html>");
        }
    }
}
