/*
 * Runs a minimal OAuth sign-in server on a free loopback port so OAuthService can be tested
 * without any outside service. The constructor starts an HttpListener and a background loop that
 * handles one request at a time. /authorize records each issued code together with its PKCE
 * challenge and scope. /token redeems those codes or earlier refresh tokens for new tokens.
 * Configuration() returns settings pointing at these endpoints. CreateToken signs the tokens that
 * /token issues and also lets tests build deliberately broken ones. Dispose closes the listener,
 * which ends the loop.
 */
using System.Buffers.Text;
using System.Collections.Concurrent;
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using Brirevia.Essentials.Xam.OAuth.Rigging;
using Microsoft.IdentityModel.Tokens;

namespace Brirevia.Xam.Tests.OAuth;

/// <summary>
/// A sign-in service on 127.0.0.1: /authorize redirects back with a code, /token checks the PKCE verifier or the
/// refresh token and issues RS256 tokens signed by a certificate made at start, /cert serves that certificate (DER).
/// </summary>
public sealed class TestIdentityService : IDisposable
{
    public const string ClientID = "caregiver-app";
    /// <summary>
    /// Matches the default issuer of CreateToken; tests build a token with another issuer to see it
    /// refused.
    /// </summary>
    public const string Issuer = "http://127.0.0.1";
    public const string Subject = "S1";

    private readonly HttpListener listener = new HttpListener();
    private readonly X509Certificate2 certificate = NewCertificate();
    /// <summary>
    /// Maps each issued authorization code to the code_challenge and sdk_scope sent with its
    /// /authorize request.
    /// </summary>
    private readonly ConcurrentDictionary<string, (string Challenge, string Scope)> codes = new();
    /// <summary>
    /// Maps every issued refresh token to the scope it grants; entries are looked up on refresh but
    /// never removed.
    /// </summary>
    private readonly ConcurrentDictionary<string, string> refreshTokens = new();
    private readonly string url;

    public TestIdentityService()
    {
        // Port 0 lets the OS choose a free port; the probe is stopped so the HttpListener can take
        // that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        listener.Prefixes.Add(url);
        listener.Start();
        // The serving loop runs in the background until Dispose closes the listener.
        _ = ServeAsync();
    }

    /// <summary>Gets or sets whether /authorize answers with another state than it was sent.</summary>
    public bool ReturnsOtherState { get; set; }

    /// <summary>Gets the query string of each /token request.</summary>
    public List<string> TokenQueries { get; } = new();

    public OAuthConfiguration Configuration() => new OAuthConfiguration
    {
        AuthorizeScope = "openid",
        AuthorizeUri = new Uri(url + "authorize"),
        ClientID = ClientID,
        PublicCertUri = new Uri(url + "cert"),
        RedirectUri = new Uri(url + "callback"),
        RefreshUri = new Uri(url + "token"),
        TokenExpirationOffsetInMinutes = 5,
        UserType = "staff",
    };

    public static X509Certificate2 NewCertificate()
    {
        // The certificate is valid from one day before to one day after creation, so its validity
        // window always covers the test run.
        using var key = RSA.Create(2048);
        return new CertificateRequest("CN=token signing", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
    }

    /// <summary>
    /// The defaults give a token this service's configuration accepts: the Scope1 scope, this
    /// client as audience, this issuer, signed by this instance's certificate, and expiring in one
    /// hour; each argument changes exactly one of these properties.
    /// </summary>
    public string CreateToken(string scope = "Scope1", string audience = ClientID, string issuer = Issuer, X509Certificate2 signer = null, DateTime? expires = null)
    {
        var token = new JwtSecurityToken(issuer, audience, new[] { new Claim("sub", Subject), new Claim("sdk_scopes", scope) },
            expires: expires ?? DateTime.UtcNow.AddHours(1),
            signingCredentials: new SigningCredentials(new X509SecurityKey(signer ?? certificate), SecurityAlgorithms.RsaSha256));
        return new JwtSecurityTokenHandler().WriteToken(token);
    }

    public void Dispose() => listener.Close();

    private async Task ServeAsync()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                // After Close, GetContextAsync throws one of the two caught exceptions, which ends
                // the loop.
                context = await listener.GetContextAsync();
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
            {
                return;
            }

            var query = context.Request.QueryString;
            switch (context.Request.Url.AbsolutePath)
            {
                case "/authorize":
                    var code = Guid.NewGuid().ToString("N");
                    codes[code] = (query["code_challenge"], query["sdk_scope"]);
                    // The redirect echoes the received state unless ReturnsOtherState is set; the
                    // /callback target itself falls to the 404 branch.
                    context.Response.Redirect($"{query["redirect_uri"]}?code={code}&state={(ReturnsOtherState ? "other" : query["state"])}");
                    context.Response.Close();
                    break;
                case "/cert":
                    Answer(context, 200, certificate.RawData);
                    break;
                case "/token":
                    // Records the query string so tests can check that no credentials were sent in
                    // the URL.
                    TokenQueries.Add(context.Request.Url.Query);
                    var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
                    string scope = null;
                    if (form["grant_type"] == "authorization_code")
                    {
                        // PKCE S256: the expected challenge is the base64url SHA-256 of the
                        // verifier. A missing verifier is hashed as an empty string, so it cannot
                        // match a real challenge.
                        var challenge = Base64Url.EncodeToString(SHA256.HashData(Encoding.ASCII.GetBytes(form["code_verifier"] ?? "")));
                        // TryRemove runs before the challenge check, so a code is used up even
                        // when the verifier is wrong. A code whose /authorize request had no
                        // sdk_scope yields a null scope and is refused as well.
                        scope = codes.TryRemove(form["code"] ?? "", out var signIn) && signIn.Challenge == challenge ? signIn.Scope : null;
                    }
                    else if (form["grant_type"] == "refresh_token")
                    {
                        refreshTokens.TryGetValue(form["refresh_token"] ?? "", out scope);
                    }

                    // Scope stays null for an unknown grant type, a bad code or verifier, or an
                    // unknown refresh token; all of these get a 400 invalid_grant.
                    if (scope == null)
                    {
                        Answer(context, 400, Encoding.UTF8.GetBytes("{\"error\":\"invalid_grant\",\"error_description\":\"The code, verifier or refresh token is not valid.\"}"));
                        break;
                    }

                    // Every successful grant issues a new refresh token that maps to the same
                    // scope, so refreshing keeps the scope the user signed in with.
                    var refreshToken = Guid.NewGuid().ToString("N");
                    refreshTokens[refreshToken] = scope;
                    Answer(context, 200, Encoding.UTF8.GetBytes($"{{\"access_token\":\"{CreateToken(scope)}\",\"token_type\":\"Bearer\",\"expires_in\":3600,\"refresh_token\":\"{refreshToken}\"}}"));
                    break;
                default:
                    Answer(context, 404, Array.Empty<byte>());
                    break;
            }
        }
    }

    /// <summary>
    /// Closing the response sends it to the client; each branch answers through here except
    /// /authorize, which closes its own redirect.
    /// </summary>
    private static void Answer(HttpListenerContext context, int statusCode, byte[] body)
    {
        context.Response.StatusCode = statusCode;
        context.Response.OutputStream.Write(body);
        context.Response.Close();
    }
}
