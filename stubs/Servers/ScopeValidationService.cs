// Stands in for the scope validation hosts (LiveRemoteDataService): https://events.eventsplatform.example (Production),
// https://eventsqa.eventsplatform.example (QA) and https://eventsdev.careplatform.example (Development), path /security/scopeValidation.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    /// <summary>
    /// Answers 200 for a scope that data/settings.json lists in the host's environment, 401 otherwise.
    /// </summary>
    public class ScopeValidationService
    {
        private readonly Func<ServerSettings> settings;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeValidationService"/> class.
        /// </summary>
        /// <param name="settings">Reads the settings.</param>
        public ScopeValidationService(Func<ServerSettings> settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// Answers a scope validation request.
        /// </summary>
        /// <param name="request">The request, a POST of {"scope": ...}.</param>
        /// <param name="environment">The host's environment.</param>
        /// <returns>The answer.</returns>
        public HttpResponseData Handle(HttpRequestData request, string environment)
        {
            if (request.Method != "POST" || request.Path != "/security/scopeValidation")
            {
                return HttpResponseData.Text(404, "text/plain", "Not found");
            }

            string scope;
            try
            {
                scope = (string)JObject.Parse(request.BodyText)["scope"];
            }
            catch (JsonException)
            {
                return HttpResponseData.Json(400, "{\"error\":\"The body is not JSON.\"}");
            }

            return settings().Scopes.Any(s => s.Scope == scope && s.Environments.Contains(environment))
                ? HttpResponseData.Json(200, new JObject { ["scope"] = scope, ["environment"] = environment, ["valid"] = true }.ToString(Formatting.None))
                : HttpResponseData.Json(401, new JObject { ["scope"] = scope, ["environment"] = environment, ["valid"] = false }.ToString(Formatting.None));
        }
    }
}
