using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Xam.Rigging;
using System.Threading.Tasks;

namespace Brirevia.Essentials.Xam.Interfaces
{
    /// <summary>
    /// Define the basic properties and methods of the class handling OAuth2 services.
    /// </summary>
    public interface IOAuth2Service
    {
        /// <summary>
        /// Gets all the configuration to run OAuth2
        /// </summary>
        IOAuth2Configuration OAuth2Configuration { get; }

        /// <summary>
        /// Gets the token to be used for making API calls.
        ///  Or sets the token returned by API call.
        /// </summary>
        OAuth2TokenData TokenData { get; set; }

        /// <summary>
        /// Get the accesstoken.  If the token has expired the refresh token will be used to try to renew it.
        /// </summary>
        /// <returns>
        /// If the call succeeds, Task.Result.IResponse.StatusCode equals Success and the access token
        /// is populated in Task.Result.Data.  If it fails, one of the following errors codes will be present:
        /// GetAccessTokenRefreshAccessTokenFailed, GetAccessTokenRefreshTokenExpired, GetAccessTokenTokenDataNull,
        /// or AuthCertificateInvalidIssuer
        /// </returns>
        Task<IResponse<string>> GetAccessTokenAsync();

        /// <summary>
        /// Checks whether the current token has expired based on the 
        /// TokenExpirationOffsetInMinutes property from the configuration
        /// </summary>
        bool HasAccessTokenExpired();

        /// <summary>
        /// Checks whether the refresh token has expired
        /// </summary>
        bool HasRefreshTokenExpired();

        /// <summary>
        /// Login to be performed from the embedded WebView control on UWP, Android and iOS.
        /// </summary>
        /// <returns>
        /// If the call is successful, IResponse.StatusCode is success and the tokenData it loaded
        /// with the OAuth2 response data. If the call fails, one of the error code will be present.
        /// AuthorizeParameterNull, AuthCertificateMalformed or AuthCertificateInvalidIssuer
        /// </returns>
        Task<IResponse> LoginAsync();

        /// <summary>
        /// Refresh the access token by calling the authorization server.  This call requires the
        /// OAuth2 Configuration's RefreshUri and PublicCertificate to be set.
        /// </summary>
        /// <returns>
        /// If the refresh call succeeds, the response contains the StatusCode Success and the OAuth2
        /// values returned by the refresh call are loaded into IResponse.Data.  If the call fails,
        /// one of the following errors codes will be returned:ConfigurationRefreshUriIsNull,
        /// ConfigurationRefreshUriInvalidScheme, ConfigurationRefreshDiIsNull, AuthCertificateMalformed,
        /// or AuthCertificateInvalidIssuer
        /// </returns>
        Task<IResponse> RefreshAccessTokenAsync();
    }
}
