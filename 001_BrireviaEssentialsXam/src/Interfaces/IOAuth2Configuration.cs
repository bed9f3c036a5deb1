using Brirevia.Essentials.Interfaces;
using System;
using System.Threading.Tasks;

namespace Brirevia.Essentials.Xam.Interfaces
{
    /// <summary>
    /// Define the basic properties of the class that handles OAuth2 configuration.
    /// </summary>
    public interface IOAuth2Configuration
    {
        /// <summary>
        /// Gets or sets the access token name to be used in http headers and such
        /// </summary>
        string AccessTokenName { get; set; }
        /// <summary>
        /// Gets or sets the scope of the authorize call.
        /// </summary>
        string AuthorizeScope { get; set; }
        /// <summary>
        /// Gets or sets the URI used for the authorize call.
        /// </summary>
        Uri AuthorizeUri { get; set; }
        /// <summary>
        /// Gets or sets the OAuth2 client id.
        /// </summary>
        string ClientID { get; set; }
        /// <summary>
        /// Gets the Base64/DER public certificate of the issuer.
        /// </summary>
        byte[] PublicCertificate { get; }
        /// <summary>
        /// Gets or sets the public certificate URI of the issuer.
        /// </summary>
        Uri PublicCertUri { get; set; }
        /// <summary>
        /// Gets or sets the redirect URI for the OAuth2 grant.
        /// </summary>
        Uri RedirectUri { get; set; }
        /// <summary>
        /// Gets or sets the refresh URI for OAuth2 credential.
        /// </summary>
        Uri RefreshUri { get; set; }
        /// <summary>
        /// Gets or sets the number of minutes before the current expiration the access token should be renewed
        /// </summary>
        int TokenExpirationOffsetInMinutes { get; set; }
        /// <summary>
        /// Gets or sets the user type (i.e. patient, provider, staff).
        /// </summary>
        string UserType { get; set; }
        /// <summary>
        /// Init and populate <see cref="PublicCertUri">public certificate </see>.
        ///  This function must be run before running the HasAccessTokenExpired or HasRefreshTokenExpired functions
        /// </summary>
        /// <returns>
        /// If the call is successful, return the IResponse with StatusCode equal to 
        /// Success. If the call fails, the IResponse.StatusCode will be one of 
        /// AuthCertificateMalformed, AuthCertificateNotFound
        /// </returns>
        Task<IResponse> InitAsync();

    }
}
