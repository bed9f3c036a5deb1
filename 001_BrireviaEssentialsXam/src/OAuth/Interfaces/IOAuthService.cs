using System;
using Brirevia.Essentials.Xam.Interfaces;

namespace Brirevia.Essentials.Xam.OAuth.Interfaces
{
    /// <summary>
    /// The sign-in service the apps use: <see cref="IOAuth2Service"/> with its current token data at hand.
    /// </summary>
    public interface IOAuthService : IOAuth2Service
    {
        /// <summary>
        /// Gets or sets the current access token.
        /// </summary>
        string AccessToken { get; set; }

        /// <summary>
        /// Gets or sets when the current access token expires.
        /// </summary>
        DateTimeOffset AccessTokenExpirationDateTime { get; set; }

        /// <summary>
        /// Gets or sets the SDK scope asked for at login and granted by the token.
        /// </summary>
        string CurrentSdkScope { get; set; }

        /// <summary>
        /// Gets the subject (user ID) of the current token.
        /// </summary>
        string CurrentSubject { get; }

        /// <summary>
        /// Gets or sets the current refresh token.
        /// </summary>
        string RefreshToken { get; set; }
    }
}
