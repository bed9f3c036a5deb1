// Stands in for the HTTP/1.1 answers of the remote hosts the app calls (no web server framework is used).
using System.Text;

namespace Servers
{
    /// <summary>
    /// One HTTP/1.1 answer: status, headers and body, written with a Content-Length.
    /// </summary>
    public class HttpResponseData
    {
        /// <summary>Gets or sets the status code.</summary>
        public int StatusCode { get; set; }

        /// <summary>Gets the extra headers.</summary>
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        /// <summary>Gets or sets the content type.</summary>
        public string ContentType { get; set; } = "application/json; charset=utf-8";

        /// <summary>Gets or sets the body.</summary>
        public byte[] Body { get; set; } = Array.Empty<byte>();

        /// <summary>Gets or sets a short note added to the request's printed line (e.g. a message name).</summary>
        public string Note { get; set; }

        /// <summary>Makes a JSON answer.</summary>
        /// <param name="statusCode">Status code.</param>
        /// <param name="json">JSON text.</param>
        /// <returns>The answer.</returns>
        public static HttpResponseData Json(int statusCode, string json) => new HttpResponseData { StatusCode = statusCode, Body = Encoding.UTF8.GetBytes(json ?? string.Empty) };

        /// <summary>Makes a text answer.</summary>
        /// <param name="statusCode">Status code.</param>
        /// <param name="contentType">Content type.</param>
        /// <param name="text">Body text.</param>
        /// <returns>The answer.</returns>
        public static HttpResponseData Text(int statusCode, string contentType, string text) => new HttpResponseData { StatusCode = statusCode, ContentType = contentType, Body = Encoding.UTF8.GetBytes(text ?? string.Empty) };

        /// <summary>
        /// Writes the answer to the stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="cancellationToken">Stops the write.</param>
        /// <returns>A task.</returns>
        public async Task WriteAsync(Stream stream, CancellationToken cancellationToken)
        {
            var head = new StringBuilder($"HTTP/1.1 {StatusCode} {ReasonPhrase(StatusCode)}\r\n");
            head.Append($"Content-Type: {ContentType}\r\nContent-Length: {Body.Length}\r\n");
            foreach (var header in Headers)
            {
                head.Append($"{header.Key}: {header.Value}\r\n");
            }

            head.Append("\r\n");
            await stream.WriteAsync(Encoding.ASCII.GetBytes(head.ToString()), cancellationToken);
            await stream.WriteAsync(Body, cancellationToken);
            await stream.FlushAsync(cancellationToken);
        }

        /// <summary>
        /// Gets the reason phrase of a status code.
        /// </summary>
        /// <param name="statusCode">Status code.</param>
        /// <returns>The phrase.</returns>
        public static string ReasonPhrase(int statusCode) => statusCode switch
        {
            200 => "OK",
            302 => "Found",
            400 => "Bad Request",
            401 => "Unauthorized",
            403 => "Forbidden",
            404 => "Not Found",
            405 => "Method Not Allowed",
            _ => "Internal Server Error",
        };
    }
}
