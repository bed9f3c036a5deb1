// Stand-in for the Guardiant SDK's GuardiantSDKClient: posts each log entry as JSON to the log service
// (POST https://dcs.guardiant.example/logs/{source}, bearer token; dcs-test.guardiant.example outside
// Production). It throws when the entry was not delivered.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Guardiant.SDK.DCS2.Core.Models;
using Newtonsoft.Json;

namespace Guardiant.SDK.DCS2.Core
{
    /// <summary>
    /// Delivers log entries to the log service.
    /// </summary>
    public static class GuardiantSDKClient
    {
        private static readonly HttpClient Http = new HttpClient();
        private static APIEnvironment environment;
        private static string apiToken;

        /// <summary>
        /// Gets or sets the log service's address instead of the one the environment chooses (null: the environment's).
        /// </summary>
        public static string BaseAddress { get; set; }

        /// <summary>
        /// Chooses the log service entries are posted to.
        /// </summary>
        public static void SetEnvironment(APIEnvironment apiEnvironment)
        {
            environment = apiEnvironment;
        }

        /// <summary>
        /// Sets the token entries are posted with.
        /// </summary>
        public static void SetAuthentication(string token)
        {
            apiToken = token;
        }

        /// <summary>
        /// Posts <paramref name="log"/> under <paramref name="source"/>; throws when it was not delivered.
        /// </summary>
        public static void PostLogData(DCSLog log, string source)
        {
            var host = BaseAddress ?? (environment == APIEnvironment.Production ? "https://dcs.guardiant.example" : "https://dcs-test.guardiant.example");
            using (var request = new HttpRequestMessage(HttpMethod.Post, host + "/logs/" + Uri.EscapeDataString(source)))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", apiToken);
                request.Content = new StringContent(JsonConvert.SerializeObject(log), Encoding.UTF8, "application/json");
                using (var response = Http.SendAsync(request).GetAwaiter().GetResult())
                {
                    response.EnsureSuccessStatusCode();
                }
            }
        }
    }
}
