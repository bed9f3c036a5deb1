// Stands in for the Guardiant log hosts https://dcs.guardiant.example and https://dcs-test.guardiant.example
// (POST /logs/{source} with a bearer token): each delivery is appended as one line to guardiant.log in the state folder.
namespace Servers
{
    /// <summary>
    /// Keeps delivered logs.
    /// </summary>
    public class GuardiantLogService
    {
        private readonly string logFile;
        private readonly object writing = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="GuardiantLogService"/> class.
        /// </summary>
        /// <param name="stateDirectory">The state folder.</param>
        public GuardiantLogService(string stateDirectory)
        {
            logFile = Path.Combine(stateDirectory, "guardiant.log");
        }

        /// <summary>
        /// Answers a log delivery.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The answer.</returns>
        public HttpResponseData Handle(HttpRequestData request)
        {
            if (request.Method != "POST" || !request.Path.StartsWith("/logs/") || request.Path.Length == "/logs/".Length)
            {
                return HttpResponseData.Text(404, "text/plain", "Not found");
            }

            if (string.IsNullOrWhiteSpace(request.BearerToken))
            {
                return HttpResponseData.Text(401, "text/plain", "A bearer token is required.");
            }

            var source = Uri.UnescapeDataString(request.Path.Substring("/logs/".Length));
            var line = $"{DateTimeOffset.Now:o}\t{request.Host}\t{source}\t{request.BodyText.Replace("\r", " ").Replace("\n", " ")}{Environment.NewLine}";
            lock (writing)
            {
                File.AppendAllText(logFile, line);
            }

            return HttpResponseData.Json(200, "{}");
        }
    }
}
