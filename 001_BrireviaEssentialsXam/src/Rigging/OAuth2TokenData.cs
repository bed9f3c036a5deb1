/*
 * Holds the token endpoint's JSON response and the values derived from validating its access
 * token. Deserialization fills the snake_case fields; only ParseToken sets Claims, Subject,
 * CareFabricScope and both expiration dates. ParseToken checks the access token's signature
 * against the configuration's downloaded certificate, and also checks its audience, issuer and
 * lifetime. It then turns the relative expires-in seconds into absolute local times, which
 * OAuth2Service compares against DateTime.Now.
 */
using Microsoft.IdentityModel.Tokens;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Interfaces;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;

namespace Brirevia.Essentials.Xam.Rigging
{
    public class OAuth2TokenData
    {
        #region Public Properties

        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        public DateTime AccessTokenExpirationDate { get; set; }

        [JsonProperty("expires_in")]
        public int AccessTokenExpiresInSeconds { get; set; }

        public IEnumerable<Claim> Claims { get; set; }

        [JsonProperty("id_token")]
        public string IdToken { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        public DateTime RefreshTokenExpirationDate { get; set; }

        [JsonProperty("refresh_expires_in")]
        public int RefreshTokenExpiresInSeconds { get; set; }

        public string Subject { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        public string CareFabricScope { get; set; }

        #endregion

        #region Public Methods

        public IResponse ParseToken(IOAuth2Configuration oauth2Configuration)
        {
            JwtSecurityTokenHandler tokenHandler = new JwtSecurityTokenHandler();
            try
            {
                // A missing access token is Unsuccessful rather than Failed, and every derived
                // value stays as it was.
                if (string.IsNullOrEmpty(AccessToken) == false)
                {
                    TokenValidationParameters tokenValidationParameters = new TokenValidationParameters
                    {
                        ClockSkew = TimeSpan.FromMinutes(0),
                        IssuerSigningKey = new X509SecurityKey(new X509Certificate2(oauth2Configuration.PublicCertificate)),
                        RequireExpirationTime = true,
                        RequireSignedTokens = true,
                        ValidateAudience = true,
                        ValidAudience = oauth2Configuration.ClientID,
                        ValidateIssuer = true,
                        ValidIssuer = oauth2Configuration.AuthorizeUri.Scheme + "://" + oauth2Configuration.AuthorizeUri.Host,
                        ValidateIssuerSigningKey = true,
                        ValidateLifetime = true
                    };
                    // ValidateToken throws on a bad signature, audience, issuer or lifetime
                    // instead of returning false; the catch below turns the exception message into
                    // a Failed result.
                    tokenHandler.ValidateToken(AccessToken, tokenValidationParameters, out SecurityToken securityToken);
                    if (securityToken is JwtSecurityToken jwtSecurityToken)
                    {
                        Claims = jwtSecurityToken.Claims;
                        Subject = jwtSecurityToken.Subject;
                        // sdk_scopes is optional. When it is present, the value of its first claim
                        // is kept in CareFabricScope, which the next authorize request sends as
                        // sdk_scope.
                        if (jwtSecurityToken.Payload?.ContainsKey("sdk_scopes") ?? false)
                        {
                            CareFabricScope = jwtSecurityToken.Payload.Claims.First(s => s.Type == "sdk_scopes").Value;
                        }
                        // A response without refresh_expires_in deserializes to 0, so a lifetime
                        // of 604800 seconds is used instead.
                        if (RefreshTokenExpiresInSeconds == 0)
                        {
                            RefreshTokenExpiresInSeconds = 604800;
                        }
                        // Both dates are set 60 seconds early, and the expiry checks then subtract
                        // TokenExpirationOffsetInMinutes as well. With expires_in 3600 and an
                        // offset of 5, expiry is set 3540 seconds ahead and the token counts as
                        // expired after 3240 seconds. An expires_in of 0 gives a date already in
                        // the past.
                        AccessTokenExpirationDate = DateTime.Now.AddSeconds(AccessTokenExpiresInSeconds - 60);
                        RefreshTokenExpirationDate = DateTime.Now.AddSeconds(RefreshTokenExpiresInSeconds - 60);
                        return new Response
                        {
                            Status = ExecutionStatus.Successful
                        };
                    }
                    return new Response
                    {
                        Message = "Security token missing or payload does not have the sdk_scopes value in response from oauth service",
                        Status = ExecutionStatus.Failed
                    };
                }
                return new Response
                {
                    Message = "No access token.",
                    Status = ExecutionStatus.Unsuccessful
                };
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
