// Stands in for the sign-in service at https://oauth.identity.example and https://oauthtest.identity.example
// (AppInfrastructure.SetOAuthConfiguration): /authorize, /token (authorization code with PKCE S256, refresh token)
// and /certificate/pkcs12 (the certificate whose key signs the RS256 access tokens).
using System.Buffers.Text;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    /// <summary>
    /// Signs staff members in and issues and checks their tokens.
    /// </summary>
    public class IdentityService
    {
        private readonly Func<ServerSettings> settings;
        private readonly Func<string> firstStaffMemberID;
        /// <summary>
        /// The signing key and its certificate are made anew for each instance and never stored, so
        /// after a restart, tokens issued earlier fail ValidateAccessToken and /certificate/pkcs12
        /// serves a different certificate, whereas a real sign-in service keeps its signing key
        /// between runs.
        /// </summary>
        private readonly RSA signingKey = RSA.Create(2048);
        private readonly X509Certificate2 signingCertificate;
        private readonly ConcurrentDictionary<string, SignIn> codes = new ConcurrentDictionary<string, SignIn>();
        private readonly ConcurrentDictionary<string, SignIn> refreshTokens = new ConcurrentDictionary<string, SignIn>();

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentityService"/> class with a new signing key.
        /// </summary>
        /// <param name="settings">Reads the settings.</param>
        /// <param name="firstStaffMemberID">Gives the staff member who signs in when the scope names none.</param>
        public IdentityService(Func<ServerSettings> settings, Func<string> firstStaffMemberID)
        {
            this.settings = settings;
            this.firstStaffMemberID = firstStaffMemberID;
            var request = new CertificateRequest("CN=Servers stand-in token signing", signingKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            signingCertificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
        }

        /// <summary>
        /// Answers a request to the sign-in service.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The answer.</returns>
        public HttpResponseData Handle(HttpRequestData request) => (request.Method, request.Path) switch
        {
            ("GET", "/authorize") => Authorize(request),
            ("POST", "/token") => Token(request),
            ("GET", "/certificate/pkcs12") => new HttpResponseData
            {
                StatusCode = 200,
                ContentType = "application/x-pkcs12",
                Body = X509CertificateLoader.LoadCertificate(signingCertificate.RawData).Export(X509ContentType.Pkcs12),
            },
            _ => HttpResponseData.Text(404, "text/plain", "Not found"),
        };

        /// <summary>
        /// Checks that an access token was issued here (signature) and has not expired.
        /// </summary>
        /// <param name="accessToken">The token.</param>
        /// <returns>The token's subject (staff member ID), or null when the token is not valid.</returns>
        public string ValidateAccessToken(string accessToken)
        {
            var parts = accessToken?.Split('.');
            try
            {
                if (parts?.Length == 3 && signingKey.VerifyData(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]), Base64Url.DecodeFromChars(parts[2]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                {
                    var payload = JObject.Parse(Encoding.UTF8.GetString(Base64Url.DecodeFromChars(parts[1])));
                    return (long)payload["exp"] > DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? (string)payload["sub"] : null;
                }
            }
            catch (FormatException)
            {
            }

            return null;
        }

        /// <summary>
        /// Unlike a real authorization server, no sign-in page is shown and no user is asked for
        /// credentials: the 302 comes back at once, signed in as the staff member that the
        /// settings' listing for sdk_scope names, or the first staff member when the listing names
        /// none.
        /// </summary>
        private HttpResponseData Authorize(HttpRequestData request)
        {
            var query = request.Query;
            var redirectUri = query["redirect_uri"];
            if (string.IsNullOrWhiteSpace(redirectUri))
            {
                return OAuthError(400, "invalid_request", "redirect_uri is missing.");
            }

            string error = null;
            var listing = settings().Scopes.FirstOrDefault(s => s.Scope == query["sdk_scope"]);
            if (query["response_type"] != "code" || query["code_challenge_method"] != "S256" || string.IsNullOrWhiteSpace(query["code_challenge"]) || string.IsNullOrWhiteSpace(query["client_id"]))
            {
                error = "error=invalid_request";
            }
            else if (listing == null)
            {
                error = "error=access_denied&error_description=" + HttpUtility.UrlEncode("Unknown sdk_scope.");
            }

            var code = Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(32));
            if (error == null)
            {
                codes[code] = new SignIn(
                    string.IsNullOrWhiteSpace(listing.StaffMemberID) ? firstStaffMemberID() : listing.StaffMemberID,
                    listing.Scope,
                    query["client_id"],
                    "https://" + request.Host,
                    redirectUri,
                    query["code_challenge"],
                    DateTimeOffset.UtcNow.AddMinutes(5));
            }

            var location = redirectUri + (redirectUri.Contains('?') ? "&" : "?") + (error ?? "code=" + code) + "&state=" + HttpUtility.UrlEncode(query["state"]);
            var response = HttpResponseData.Text(302, "text/plain", string.Empty);
            response.Headers["Location"] = location;
            return response;
        }

        private HttpResponseData Token(HttpRequestData request)
        {
            // The app sends the parameters in the form body.
            var form = HttpUtility.ParseQueryString(request.BodyText);
            string Parameter(string name) => form[name];

            SignIn signIn;
            switch (Parameter("grant_type"))
            {
                case "authorization_code":
                    if (!codes.TryRemove(Parameter("code") ?? string.Empty, out signIn) || signIn.ExpiresAt < DateTimeOffset.UtcNow)
                    {
                        return OAuthError(400, "invalid_grant", "The authorization code is unknown, used or expired.");
                    }

                    var challenge = Base64Url.EncodeToString(SHA256.HashData(Encoding.ASCII.GetBytes(Parameter("code_verifier") ?? string.Empty)));
                    if (challenge != signIn.CodeChallenge)
                    {
                        return OAuthError(400, "invalid_grant", "The code_verifier does not match the code_challenge.");
                    }

                    if (Parameter("redirect_uri") != signIn.RedirectUri || Parameter("client_id") != signIn.ClientID)
                    {
                        return OAuthError(400, "invalid_grant", "The redirect_uri or client_id differs from the authorization request.");
                    }

                    break;

                case "refresh_token":
                    if (!refreshTokens.TryRemove(Parameter("refresh_token") ?? string.Empty, out signIn) || signIn.ExpiresAt < DateTimeOffset.UtcNow)
                    {
                        return OAuthError(400, "invalid_grant", "The refresh token is unknown, used or expired.");
                    }

                    if (Parameter("client_id") != signIn.ClientID)
                    {
                        return OAuthError(400, "invalid_client", "The client_id differs from the one the refresh token was issued to.");
                    }

                    break;

                default:
                    return OAuthError(400, "unsupported_grant_type", "grant_type must be authorization_code or refresh_token.");
            }

            var current = settings();
            var refreshToken = Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(32));
            refreshTokens[refreshToken] = signIn with { ExpiresAt = DateTimeOffset.UtcNow.AddSeconds(current.RefreshTokenLifetimeInSeconds) };
            var token = new JObject
            {
                ["access_token"] = CreateJwt(signIn, current.AccessTokenLifetimeInSeconds),
                ["expires_in"] = current.AccessTokenLifetimeInSeconds,
                ["refresh_token"] = refreshToken,
                ["refresh_expires_in"] = current.RefreshTokenLifetimeInSeconds,
                ["id_token"] = CreateJwt(signIn, current.AccessTokenLifetimeInSeconds),
                ["token_type"] = "Bearer",
            };
            return HttpResponseData.Json(200, token.ToString(Formatting.None));
        }

        private string CreateJwt(SignIn signIn, int lifetimeInSeconds)
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var header = new JObject { ["alg"] = "RS256", ["typ"] = "JWT", ["kid"] = signingCertificate.Thumbprint, ["x5t"] = Base64Url.EncodeToString(signingCertificate.GetCertHash()) };
            var payload = new JObject
            {
                ["iss"] = signIn.Issuer,
                ["sub"] = signIn.StaffMemberID,
                ["aud"] = signIn.ClientID,
                ["sdk_scopes"] = signIn.Scope,
                ["iat"] = now,
                ["exp"] = now + lifetimeInSeconds,
                ["jti"] = Guid.NewGuid().ToString("N"),
            };
            var unsigned = Base64Url.EncodeToString(Encoding.UTF8.GetBytes(header.ToString(Formatting.None))) + "." + Base64Url.EncodeToString(Encoding.UTF8.GetBytes(payload.ToString(Formatting.None)));
            return unsigned + "." + Base64Url.EncodeToString(signingKey.SignData(Encoding.ASCII.GetBytes(unsigned), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        }

        private static HttpResponseData OAuthError(int statusCode, string error, string description) =>
            HttpResponseData.Json(statusCode, new JObject { ["error"] = error, ["error_description"] = description }.ToString(Formatting.None));

        /// <summary>
        /// One signed-in staff member as a code or refresh token carries it.
        /// </summary>
        private record SignIn(string StaffMemberID, string Scope, string ClientID, string Issuer, string RedirectUri, string CodeChallenge, DateTimeOffset ExpiresAt);
    }
}
