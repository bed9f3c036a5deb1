/*
 * Holds the client ID, endpoint URIs, scope and user type that OAuth2Service sends in its
 * authorize and token requests, plus the downloaded certificate used to check tokens. InitAsync
 * fetches PublicCertUri with a GET and stores the body bytes in PublicCertificate. OAuth2Service
 * calls it after every successful token response, before ParseToken checks signatures against
 * those bytes. Non-success status codes and exceptions come back as a Failed Response rather than
 * being thrown.
 */
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Interfaces;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Brirevia.Essentials.Xam.Rigging
{
    public class OAuth2Configuration : IOAuth2Configuration
    {
        #region Public Properties

        public string AccessTokenName { get; set; }
        public string AuthorizeScope { get; set; }
        public Uri AuthorizeUri { get; set; }
        public string ClientID { get; set; }
        /// <summary>
        /// Only InitAsync sets this. It stays null until a download succeeds, and a failed download
        /// leaves any earlier bytes in place.
        /// </summary>
        public byte[] PublicCertificate { get; private set; }
        public Uri PublicCertUri { get; set; }
        public Uri RedirectUri { get; set; }
        public Uri RefreshUri { get; set; }
        /// <summary>
        /// OAuth2Service's expiry checks subtract this many minutes of margin, and the same value
        /// applies to both the access token and the refresh token.
        /// </summary>
        public int TokenExpirationOffsetInMinutes { get; set; }
        public string UserType { get; set; }

        #endregion

        #region Public Methods

        public async Task<IResponse> InitAsync()
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    var request = new HttpRequestMessage(HttpMethod.Get, PublicCertUri);
                    var response = await httpClient.SendAsync(request);
                    if (response.IsSuccessStatusCode == true)
                    {
                        PublicCertificate = response.Content.ReadAsByteArrayAsync().Result;
                        return new Response
                        {
                            Status = ExecutionStatus.Successful
                        };
                    }
                    return new Response
                    {
                        Message = $"Unable to get OAuth public certificate.  HttpResponseStatusCode = {response.StatusCode}.",
                        Status = ExecutionStatus.Failed
                    };
                }
            }
            catch (Exception e)
            {
                return new Response
                {
                    Message = e.Message,
                    Status = ExecutionStatus.Failed
                };
            }
        }

        #endregion
    }
}
