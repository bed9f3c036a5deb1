// Stands in for every remote host the app calls, reached through an HTTPS proxy on 127.0.0.1: a CONNECT to one of
// the known host names gets a TLS session with a certificate for that name from a CA made at start; other hosts are refused.
using System.Net;
using System.Net.Security;
using System.Net.Sockets;

namespace Servers
{
    /// <summary>
    /// The proxy and the hosts behind it; start it in-process or through the Servers program.
    /// </summary>
    public class RemoteHosts
    {
        private TcpListener listener;
        private CancellationTokenSource stopping;
        private CertificateAuthority certificateAuthority;
        private Dictionary<string, Func<HttpRequestData, HttpResponseData>> hosts;

        /// <summary>Gets or sets the version the stores publish instead of data/settings.json's (null: the file's).</summary>
        public string PublishedVersion { get; set; }

        /// <summary>Gets or sets the access token lifetime instead of data/settings.json's (null: the file's).</summary>
        public int? AccessTokenLifetimeInSeconds { get; set; }

        /// <summary>
        /// Makes the CA (or takes the one <paramref name="caPath"/> holds, see <see cref="CertificateAuthority"/>) and starts listening.
        /// </summary>
        /// <param name="port">The port on 127.0.0.1, or 0 for a free one.</param>
        /// <param name="caPath">The CA's PEM file (written, with its key in caPath + ".key", when missing).</param>
        /// <param name="dataDirectory">The data folder.</param>
        /// <param name="stateDirectory">The state folder (made when missing).</param>
        /// <returns>The port listened on.</returns>
        public int Start(int port, string caPath, string dataDirectory, string stateDirectory)
        {
            Directory.CreateDirectory(stateDirectory);
            certificateAuthority = new CertificateAuthority(caPath);

            var data = new DataFiles(dataDirectory);
            ServerSettings Settings()
            {
                var settings = data.Read<ServerSettings>("settings.json");
                settings.Store.PublishedVersion = PublishedVersion ?? settings.Store.PublishedVersion;
                settings.AccessTokenLifetimeInSeconds = AccessTokenLifetimeInSeconds ?? settings.AccessTokenLifetimeInSeconds;
                return settings;
            }

            var scopes = new ScopeValidationService(Settings);
            StewardService steward = null;
            var identity = new IdentityService(Settings, () => steward.FirstStaffMemberID());
            steward = new StewardService(data, Settings, identity, stateDirectory);
            var stores = new AppStoreService(Settings);
            var logs = new GuardiantLogService(stateDirectory);
            hosts = new Dictionary<string, Func<HttpRequestData, HttpResponseData>>(StringComparer.OrdinalIgnoreCase)
            {
                ["events.eventsplatform.example"] = r => scopes.Handle(r, "Production"),
                ["eventsqa.eventsplatform.example"] = r => scopes.Handle(r, "QA"),
                ["eventsdev.careplatform.example"] = r => scopes.Handle(r, "Development"),
                ["stewardservice.careplatform.example"] = steward.Handle,
                ["stewardservice-qa.careplatform-dev.example"] = steward.Handle,
                ["stewardservice-dev.careplatform-dev.example"] = steward.Handle,
                ["oauth.identity.example"] = identity.Handle,
                ["oauthtest.identity.example"] = identity.Handle,
                ["itunes.apple.com"] = stores.HandleApple,
                ["play.google.com"] = stores.HandleGoogle,
                ["dcs.guardiant.example"] = logs.Handle,
                ["dcs-test.guardiant.example"] = logs.Handle,
            };

            stopping = new CancellationTokenSource();
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            _ = AcceptAsync(listener, stopping.Token);
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>
        /// Stops listening and ends the open connections.
        /// </summary>
        public void Stop()
        {
            stopping?.Cancel();
            listener?.Stop();
        }

        private async Task AcceptAsync(TcpListener tcpListener, CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await tcpListener.AcceptTcpClientAsync(cancellationToken);
                }
                catch (Exception exception) when (exception is OperationCanceledException || exception is SocketException || exception is ObjectDisposedException)
                {
                    return;
                }

                _ = ServeAsync(client, cancellationToken);
            }
        }

        private async Task ServeAsync(TcpClient client, CancellationToken cancellationToken)
        {
            using (client)
            {
                try
                {
                    var network = client.GetStream();
                    var connect = await HttpRequestData.ReadAsync(network, cancellationToken);
                    if (connect == null)
                    {
                        return;
                    }

                    var hostName = connect.Target.Split(':')[0];
                    if (connect.Method != "CONNECT" || !hosts.TryGetValue(hostName, out var host))
                    {
                        Console.WriteLine($"{DateTime.Now:HH:mm:ss} {connect.Method} {connect.Target} 403 refused");
                        await HttpResponseData.Text(403, "text/plain", "This proxy only reaches the stand-in hosts.").WriteAsync(network, cancellationToken);
                        return;
                    }

                    await network.WriteAsync("HTTP/1.1 200 Connection Established\r\n\r\n"u8.ToArray(), cancellationToken);
                    using var tls = new SslStream(network);
                    await tls.AuthenticateAsServerAsync(
                        new SslServerAuthenticationOptions
                        {
                            ServerCertificate = certificateAuthority.GetServerCertificate(hostName),
                            ApplicationProtocols = new List<SslApplicationProtocol> { SslApplicationProtocol.Http11 },
                        },
                        cancellationToken);

                    while (await HttpRequestData.ReadAsync(tls, cancellationToken) is { } request)
                    {
                        request.Host = hostName;
                        HttpResponseData response;
                        try
                        {
                            response = host(request);
                        }
                        catch (Exception exception)
                        {
                            response = HttpResponseData.Text(500, "text/plain", exception.Message);
                        }

                        Console.WriteLine($"{DateTime.Now:HH:mm:ss} {request.Method} https://{hostName}{request.Target} {response.StatusCode}{(response.Note == null ? null : " " + response.Note)}");
                        await response.WriteAsync(tls, cancellationToken);
                        if (request.Headers.TryGetValue("Connection", out var connection) && connection.Equals("close", StringComparison.OrdinalIgnoreCase))
                        {
                            return;
                        }
                    }
                }
                catch (Exception exception) when (exception is IOException || exception is OperationCanceledException || exception is ObjectDisposedException || exception is System.Security.Authentication.AuthenticationException)
                {
                    // The client went away, the TLS handshake failed or the server stopped: the connection just ends.
                }
                catch (Exception exception)
                {
                    Console.WriteLine($"{DateTime.Now:HH:mm:ss} connection failed: {exception.Message}");
                }
            }
        }
    }
}
