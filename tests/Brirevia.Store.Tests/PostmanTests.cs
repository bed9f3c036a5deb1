/*
 * Checks Postman, which posts CareFabric messages to the steward service URL, against a local
 * HttpListener. FreeUrl picks a loopback port by briefly binding port 0. SendOnce starts a send,
 * accepts the single request, parses its JSON body and answers it, then awaits Postman's response.
 * The tests cover the request shape, how HTTP statuses map to responses, a connection failure, and
 * the request limit when two Postmen share one settings object.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Enumerations;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.StewardSender.Rigging;

namespace Brirevia.Store.Tests;

public class PostmanTests
{
    private static string FreeUrl()
    {
        // Binding port 0 lets the OS choose a free port. The probe is stopped so HttpListener can
        // take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // The trailing slash is needed because HttpListener prefixes must end in one.
        return $"http://127.0.0.1:{port}/cf/";
    }

    private static PostmanSettings Settings(string url, int maximum = 4) => new PostmanSettings
    {
        MaximumNumberOfConcurrentHttpRequests = maximum,
        AccessToken = "token-1",
        ApplicationName = "Caregiver",
        ApplicationVersion = "1.0.0",
        InstanceID = "Scope1/Evv:S1",
        ScopeID = "Scope1",
        StewardServiceUrl = url,
        UserID = "S1",
    };

    private static void Answer(HttpListenerContext context, int statusCode, string body)
    {
        // The status code is set before the body is written, since writing to the output stream
        // starts sending the response.
        context.Response.StatusCode = statusCode;
        context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
        context.Response.Close();
    }

    /// <summary>
    /// Sends one message to a listener that answers with the given status and body; returns Postman's response and what arrived.
    /// </summary>
    private static async Task<(IResponse<CareFabricProxyResponse> Response, HttpListenerRequest Request, JsonElement Body)> SendOnce(object payload, int statusCode, string answer)
    {
        var url = FreeUrl();
        using var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();

        // The send is started but not awaited, so the listener can accept its request. Awaiting
        // first would wait for an answer nobody gives.
        var sending = new Postman(Settings(url), new Serializer()).SendMessageAsync("GetStaffMember", MessageType.Query, payload);
        var context = await listener.GetContextAsync();
        // The request body is read in full and parsed before answering, so it can still be
        // inspected after the context is closed.
        var body = JsonDocument.Parse(new StreamReader(context.Request.InputStream).ReadToEnd()).RootElement;
        Answer(context, statusCode, answer);
        return (await sending, context.Request, body);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task AMessageIsPostedWithTheBearerTokenAndTheAnswerComesBack(bool payloadIsJsonText)
    {
        // The payload is given either as JSON text or as an object. Both must arrive as the same
        // JSON string in the payload field, so the object's StaffMemberID is serialized as
        // staffMemberID.
        object payload = payloadIsJsonText ? "{\"staffMemberID\":\"S1\"}" : new { StaffMemberID = "S1" };

        // The answer's payload is itself a JSON string and must come back unparsed in
        // response.Value.Payload.
        var (response, request, body) = await SendOnce(payload, 200, "{\"status\":\"S\",\"message\":\"done\",\"payload\":\"{\\\"name\\\":\\\"Ann\\\"}\"}");

        Assert.Equal("POST", request.HttpMethod);
        Assert.Equal("Bearer token-1", request.Headers["Authorization"]);
        Assert.Equal("application/json; charset=utf-8", request.ContentType);
        Assert.Equal("GetStaffMember", body.GetProperty("messageName").GetString());
        Assert.Equal("Query", body.GetProperty("messageType").GetString());
        Assert.Equal("{\"staffMemberID\":\"S1\"}", body.GetProperty("payload").GetString());
        Assert.Equal("Scope1/Evv:S1", body.GetProperty("instanceID").GetString());
        Assert.Equal("Scope1", body.GetProperty("scopeID").GetString());
        Assert.Equal("S1", body.GetProperty("userID").GetString());
        Assert.Equal("Caregiver", body.GetProperty("applicationName").GetString());
        Assert.Equal("1.0.0", body.GetProperty("applicationVersion").GetString());
        Assert.Equal(ExecutionStatus.Success, response.Status);
        Assert.Equal(("S", "done", "{\"name\":\"Ann\"}"), (response.Value.Status, response.Value.Message, response.Value.Payload));
    }

    [Fact]
    public async Task RefusalsComeBackAsResponses()
    {
        var rejected = (await SendOnce("{}", 200, "{\"status\":\"R\",\"message\":\"unknown client\"}")).Response;
        var unauthorized = (await SendOnce("{}", 401, "")).Response;
        var failed = (await SendOnce("{}", 500, "")).Response;

        // A 200 answer with status R is still an HTTP success, so the response is Success and
        // carries the service's R status and message. A 401 maps to Unauthorized and a 500 to
        // Failed, each with the HTTP reason phrase as its message.
        Assert.Equal((ExecutionStatus.Success, "R", "unknown client"), (rejected.Status, rejected.Value.Status, rejected.Value.Message));
        Assert.Equal((ExecutionStatus.Unauthorized, "Unauthorized"), (unauthorized.Status, unauthorized.Message));
        Assert.Equal((ExecutionStatus.Failed, "Internal Server Error"), (failed.Status, failed.Message));
    }

    [Fact]
    public async Task ATransportFailureComesBackAsAFailedResponse()
    {
        // Nothing listens on the freshly freed port, so the connection fails. Postman turns this
        // into a Failed response with a message and no value instead of throwing.
        var response = await new Postman(Settings(FreeUrl()), new Serializer()).SendMessageAsync("GetStaffMember", MessageType.Query, "{}");

        Assert.Equal(ExecutionStatus.Failed, response.Status);
        Assert.Null(response.Value);
        Assert.NotEmpty(response.Message);
    }

    [Fact]
    public async Task PostmenSharingSettingsRunNoMoreRequestsAtOnceThanAllowed()
    {
        var url = FreeUrl();
        using var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        int running = 0, most = 0;
        // The server accepts six requests and handles each on its own task, holding it 150 ms and
        // counting how many overlap; the peak is kept in most.
        _ = Task.Run(async () =>
        {
            for (var i = 0; i < 6; i++)
            {
                var context = await listener.GetContextAsync();
                _ = Task.Run(async () =>
                {
                    var now = Interlocked.Increment(ref running);
                    // Reading and updating the peak is not atomic, so it is done under a lock
                    // while running itself uses Interlocked.
                    lock (listener) most = Math.Max(most, now);
                    await Task.Delay(150);
                    Interlocked.Decrement(ref running);
                    Answer(context, 200, "{\"status\":\"S\"}");
                });
            }
        });
        // Both Postmen share one settings object with a limit of 2, and the test expects that
        // limit to hold across both instances together.
        var settings = Settings(url, 2);
        var postmen = new[] { new Postman(settings, new Serializer()), new Postman(settings, new Serializer()) };

        var responses = await Task.WhenAll(Enumerable.Range(0, 6).Select(i => postmen[i % 2].SendMessageAsync("GetStaffMember", MessageType.Query, "{}")));

        Assert.All(responses, response => Assert.Equal(ExecutionStatus.Success, response.Status));
        // Six requests each held 150 ms mean the limit is both reached and never exceeded, so the
        // peak must be exactly 2.
        Assert.Equal(2, most);
    }
}
