// Stands in for the HTTP/1.1 request parsing of the remote hosts the app calls (no web server framework is used).
using System.Text;
using System.Web;

namespace Servers
{
    /// <summary>
    /// One HTTP/1.1 request read from a stream: the head (request line and headers) and a Content-Length body.
    /// </summary>
    public class HttpRequestData
    {
        /// <summary>Gets the method, e.g. GET, POST or CONNECT.</summary>
        public string Method { get; private set; }

        /// <summary>Gets the request target as sent: path and query, or host:port for CONNECT.</summary>
        public string Target { get; private set; }

        /// <summary>Gets or sets the host name the request was sent to (the tunnel's host).</summary>
        public string Host { get; set; }

        /// <summary>Gets the headers, names compared without case.</summary>
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Gets the body bytes (empty when there is none).</summary>
        public byte[] Body { get; private set; } = Array.Empty<byte>();

        /// <summary>Gets the body as UTF-8 text.</summary>
        public string BodyText => Encoding.UTF8.GetString(Body);

        /// <summary>Gets the path part of the target.</summary>
        public string Path => Target.Split('?')[0];

        /// <summary>Gets the query string values of the target.</summary>
        public System.Collections.Specialized.NameValueCollection Query => HttpUtility.ParseQueryString(Target.Contains('?') ? Target.Substring(Target.IndexOf('?') + 1) : string.Empty);

        /// <summary>Gets the bearer token of the Authorization header, or null.</summary>
        public string BearerToken =>
            Headers.TryGetValue("Authorization", out var value) && value.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                ? value.Substring(7).Trim()
                : null;

        /// <summary>
        /// Reads one request from the stream; returns null when the stream ends first.
        /// </summary>
        /// <param name="stream">The stream to read.</param>
        /// <param name="cancellationToken">Stops the read.</param>
        /// <returns>The request, or null.</returns>
        public static async Task<HttpRequestData> ReadAsync(Stream stream, CancellationToken cancellationToken)
        {
            // The head is read a byte at a time so nothing past it is taken from the stream.
            var head = new List<byte>();
            var one = new byte[1];
            while (head.Count < 4 || head[^4] != '\r' || head[^3] != '\n' || head[^2] != '\r' || head[^1] != '\n')
            {
                if (await stream.ReadAsync(one, cancellationToken) == 0 || head.Count > 65536)
                {
                    return null;
                }

                head.Add(one[0]);
            }

            var lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
            var requestLine = lines[0].Split(' ');
            var request = new HttpRequestData { Method = requestLine[0], Target = requestLine.Length > 1 ? requestLine[1] : "/" };
            foreach (var line in lines.Skip(1))
            {
                var colon = line.IndexOf(':');
                if (colon > 0)
                {
                    request.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }

            if (request.Headers.TryGetValue("Content-Length", out var length) && int.TryParse(length, out var count) && count > 0)
            {
                request.Body = new byte[count];
                await stream.ReadExactlyAsync(request.Body, cancellationToken);
            }

            return request;
        }
    }
}
