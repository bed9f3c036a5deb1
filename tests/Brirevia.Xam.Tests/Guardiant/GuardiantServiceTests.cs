/*
 * Integration tests that drive GuardiantService end to end. Each test logs an entry and reads the
 * queue straight from its Couchbase Lite collection. It raises the configured send event through
 * MessagingCenter to trigger delivery attempts. Delivery goes to a loopback address set through
 * the static GuardiantSDKClient.BaseAddress: either a port with nothing listening, which forces
 * failures, or an HttpListener that captures the request. Dispose resets that static address and
 * deletes the test's database.
 */
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Brirevia.Essentials.CouchbaseLite.Rigging;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Guardiant.Enumerations;
using Brirevia.Essentials.Xam.Guardiant.Rigging;
using Couchbase.Lite;
using Guardiant.SDK.DCS2.Core;
using Guardiant.SDK.DCS2.Core.Models;
using Xamarin.Forms;

namespace Brirevia.Xam.Tests.Guardiant;

public sealed class GuardiantServiceTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the GUID suffixes give every test its own
    /// database and send event, and the configuration changes made inside one test stay within that
    /// test.
    /// </summary>
    private readonly GuardiantConfiguration configuration = new GuardiantConfiguration
    {
        ApiToken = "api-token",
        DatabaseName = "guardiant-tests-" + Guid.NewGuid().ToString("N"),
        DataStoreCollectionName = "GuardiantLogMessages",
        GuardiantSource = "Caregiver",
        SendLogEventName = "SendGuardiantLogs-" + Guid.NewGuid().ToString("N"),
        SendLogsCadenceInSeconds = 0,
    };

    public void Dispose()
    {
        // BaseAddress is static, so it is reset here so that a later test does not post to this
        // test's address.
        GuardiantSDKClient.BaseAddress = null;
        Database.Delete(configuration.DatabaseName, new DatabaseConfiguration().Directory);
    }

    /// <summary>
    /// Port 0 lets the OS pick a free port; the probe stops at once, so nothing listens there until
    /// a test starts its own listener on it.
    /// </summary>
    private static string FreeUrl()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return $"http://127.0.0.1:{port}/";
    }

    /// <summary>
    /// Raises the send event, again after each check while <paramref name="resend"/>, until <paramref name="done"/> holds (at most 10 seconds).
    /// </summary>
    private async Task SendUntil(Func<Task<bool>> done, bool resend = true)
    {
        MessagingCenter.Send<object>(this, configuration.SendLogEventName);
        // 400 checks 25 ms apart give the roughly 10-second limit; the assertion after the loop
        // evaluates done once more, so a timeout fails the test.
        for (var i = 0; i < 400 && !await done(); i++)
        {
            await Task.Delay(25);
            if (resend)
            {
                MessagingCenter.Send<object>(this, configuration.SendLogEventName);
            }
        }
        Assert.True(await done());
    }

    /// <summary>
    /// Opens a separate handle on the test's database and returns every GuardiantLogMessage stored
    /// in the queue collection.
    /// </summary>
    private async Task<List<GuardiantLogMessage>> Queued() =>
        (await new CouchbaseDataService(new Database(configuration.DatabaseName, new DatabaseConfiguration()), new Serializer())
            .GetAllAsync<GuardiantLogMessage>(configuration.DataStoreCollectionName)).Value;

    [Fact]
    public async Task AnEntryStaysQueuedWhileSendingFailsAndIsDeletedOnceSent()
    {
        var service = new GuardiantService(configuration, new Serializer());
        // Nothing listens on this port, so delivery attempts fail.
        GuardiantSDKClient.BaseAddress = FreeUrl().TrimEnd('/');
        service.Log("VisitStarted", "visit started", new Dictionary<string, string>());

        // resend: false raises the event only once, so the single queued entry should show exactly
        // one failed attempt and still be present.
        await SendUntil(async () => (await Queued())?.SingleOrDefault()?.SendAttempts == 1, resend: false);

        var url = FreeUrl();
        using var receiver = new HttpListener();
        receiver.Prefixes.Add(url);
        receiver.Start();
        GuardiantSDKClient.BaseAddress = url.TrimEnd('/');
        var delivery = receiver.GetContextAsync();
        // Keeps raising the event until the listener has received the request.
        await SendUntil(() => Task.FromResult(delivery.IsCompleted));
        var request = (await delivery).Request;
        var log = JsonDocument.Parse(new StreamReader(request.InputStream).ReadToEnd()).RootElement;
        // The response has not been closed yet, so the entry must still be queued; only after
        // Close does the final wait expect the queue to empty.
        Assert.Single(await Queued());
        (await delivery).Response.Close();

        Assert.Equal("/logs/Caregiver", request.Url.AbsolutePath);
        Assert.Equal("Bearer api-token", request.Headers["Authorization"]);
        Assert.Equal("visit started", log.GetProperty("Fields").GetProperty("Message").GetString());
        await SendUntil(async () => (await Queued())?.Count == 0);
        // Keeps the service reachable until the end, so it is not collected while events are still
        // raised for it.
        GC.KeepAlive(service);
    }

    [Fact]
    public async Task AnExceptionLoggedWithoutParametersIsQueuedWithItsMessageAsAnError()
    {
        // Maps the Message and Severity tags so the queued DcsLog carries the two fields asserted
        // below.
        configuration.GuardiantTagMappings[GuardiantTagName.Message] = "Message";
        configuration.GuardiantTagMappings[GuardiantTagName.Severity] = "Severity";
        var service = new GuardiantService(configuration, new Serializer());

        service.Log(new InvalidOperationException("The disk is full."), null);

        // No send event is raised, so the entry is expected in the queue as soon as Log returns.
        var log = Assert.Single(await Queued()).DcsLog;
        Assert.Equal("The disk is full.", log.Message);
        Assert.Equal(LogSeverity.Error, log.Severity);
    }

    [Fact]
    public async Task AnEntryIsDroppedWhenItsLastAllowedAttemptFails()
    {
        // With one allowed attempt, the first failed send should drop the entry, so the single
        // event raised below must empty the queue.
        configuration.SendLogsRetryAttempts = 1;
        var service = new GuardiantService(configuration, new Serializer());
        GuardiantSDKClient.BaseAddress = FreeUrl().TrimEnd('/');
        service.Log(new Dictionary<string, string>());
        Assert.Single(await Queued());

        await SendUntil(async () => (await Queued())?.Count == 0, resend: false);
        GC.KeepAlive(service);
    }
}
