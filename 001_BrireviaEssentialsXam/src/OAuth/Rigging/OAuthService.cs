/*
 * Exposes the base class's TokenData values as the IOAuthService token properties. Every getter
 * and setter reads or writes TokenData directly, so this class holds no token state of its own.
 */
using System;
using Brirevia.Essentials.Xam.OAuth.Interfaces;
using Brirevia.Essentials.Xam.Rigging;

namespace Brirevia.Essentials.Xam.OAuth.Rigging
{
    /// <summary>
    /// The sign-in service the apps use; the token values are those of <see cref="OAuth2Service.TokenData"/>.
    /// </summary>
    public class OAuthService : OAuth2Service, IOAuthService
    {
        public OAuthService(IOAuthConfiguration oAuthConfiguration) : base(oAuthConfiguration)
        {
        }

        public string AccessToken
        {
            get { return TokenData.AccessToken; }
            set { TokenData.AccessToken = value; }
        }

        public DateTimeOffset AccessTokenExpirationDateTime
        {
            get { return TokenData.AccessTokenExpirationDate; }
            // The setter stores the expiry converted to the device's local time, not in the offset
            // it was given.
            set { TokenData.AccessTokenExpirationDate = value.LocalDateTime; }
        }

        public string CurrentSdkScope
        {
            // CurrentSdkScope and TokenData.CareFabricScope are one stored value under two names.
            get { return TokenData.CareFabricScope; }
            set { TokenData.CareFabricScope = value; }
        }

        public string CurrentSubject => TokenData.Subject;

        public string RefreshToken
        {
            get { return TokenData.RefreshToken; }
            set { TokenData.RefreshToken = value; }
        }
    }
}
