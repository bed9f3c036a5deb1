/*
 * Tests OAuthService against a TestIdentityService on loopback, whose configuration points every
 * endpoint at itself. The tests cover a full sign-in and a later refresh from a kept refresh
 * token. They check that token validation rejects tokens with the wrong issuer, audience, signing
 * certificate or expiry. They also check the expiry offset and a sign-in whose callback returns a
 * different state. Claims are read with JwtSecurityTokenHandler, and request details come from the
 * identity service's record of /token queries.
 */
using System.IdentityModel.Tokens.Jwt;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.OAuth.Interfaces;
using Brirevia.Essentials.Xam.OAuth.Rigging;
using Brirevia.Essentials.Xam.Rigging;

namespace Brirevia.Xam.Tests.OAuth;

public class OAuthServiceTests
{
    [Fact]
    public async Task SigningInAndLaterRefreshingGiveTheTokensOfTheIdentityService()
    {
        using var identity = new TestIdentityService();
        IOAuthService service = new OAuthService(identity.Configuration());
        // The identity service stores the sdk_scope sent to /authorize and writes it into the
        // sdk_scopes claim, so this value must come back in the access token.
        service.CurrentSdkScope = "Scope1";

        var login = await service.LoginAsync();

        Assert.True(login.Status == ExecutionStatus.Successful, login.Message);
        var claims = new JwtSecurityTokenHandler().ReadJwtToken(service.AccessToken);
        Assert.Equal(TestIdentityService.Subject, claims.Subject);
        Assert.Equal("Scope1", claims.Claims.Single(c => c.Type == "sdk_scopes").Value);
        Assert.Equal(TestIdentityService.Subject, service.CurrentSubject);
        Assert.False(string.IsNullOrEmpty(service.RefreshToken));
        Assert.False(service.HasAccessTokenExpired());

        // The app starts again with only the refresh token it kept.
        IOAuthService restarted = new OAuthService(identity.Configuration()) { RefreshToken = service.RefreshToken };
        // Only the refresh token is carried over, so the subject and scope asserted below can only
        // come from the refreshed token; the identity service issues a new refresh token on each
        // grant, hence the NotEqual check.
        var refresh = await restarted.RefreshAccessTokenAsync();

        Assert.True(refresh.Status == ExecutionStatus.Successful, refresh.Message);
        Assert.Equal(TestIdentityService.Subject, restarted.CurrentSubject);
        Assert.Equal("Scope1", restarted.CurrentSdkScope);
        // TokenQueries gets one entry for the code exchange and one for the refresh; Url.Query is
        // an empty string when a request has no query.
        Assert.NotEqual(service.RefreshToken, restarted.RefreshToken);
        Assert.False(restarted.HasAccessTokenExpired());
        // The code, verifier and refresh token go in the form body only, never in the URL.
        Assert.Equal(new[] { "", "" }, identity.TokenQueries);
    }

    [Fact]
    public async Task ATokenForAnotherAudienceOrIssuerOrSignedByAnotherCertificateOrExpiredIsRefused()
    {
        using var identity = new TestIdentityService();
        var configuration = identity.Configuration();
        // The test requires InitAsync to succeed before parsing; this configuration's
        // PublicCertUri serves the identity service's signing certificate.
        Assert.True((await configuration.InitAsync()).WasSuccessful());

        // An unchanged token passes, so each failure below comes from the single property its
        // CreateToken argument changes.
        Assert.Equal(ExecutionStatus.Successful, new OAuth2TokenData { AccessToken = identity.CreateToken() }.ParseToken(configuration).Status);
        foreach (var token in new[]
        {
            identity.CreateToken(audience: "another-app"),
            identity.CreateToken(issuer: "http://127.0.0.2"),
            identity.CreateToken(signer: TestIdentityService.NewCertificate()),
            identity.CreateToken(expires: DateTime.UtcNow.AddMinutes(-1)),
        })
        {
            Assert.Equal(ExecutionStatus.Failed, new OAuth2TokenData { AccessToken = token }.ParseToken(configuration).Status);
        }
    }

    [Fact]
    public void TokensCountAsExpiredWhenMissingOrWithinTheOffsetOfTheirExpiry()
    {
        // With an offset of 5 minutes, missing token data counts as expired. An access token 10
        // minutes from expiry is valid, but one 4 minutes away falls inside the offset and counts
        // as expired. A refresh token one minute past expiry is expired.
        var service = new OAuthService(new OAuthConfiguration { TokenExpirationOffsetInMinutes = 5 });
        Assert.True(service.HasAccessTokenExpired());
        Assert.True(service.HasRefreshTokenExpired());

        service.TokenData = new OAuth2TokenData
        {
            AccessToken = "access",
            AccessTokenExpirationDate = DateTime.Now.AddMinutes(10),
            RefreshToken = "refresh",
            RefreshTokenExpirationDate = DateTime.Now.AddDays(1),
        };
        Assert.False(service.HasAccessTokenExpired());
        Assert.False(service.HasRefreshTokenExpired());

        service.TokenData.AccessTokenExpirationDate = DateTime.Now.AddMinutes(4);
        service.TokenData.RefreshTokenExpirationDate = DateTime.Now.AddMinutes(-1);
        Assert.True(service.HasAccessTokenExpired());
        Assert.True(service.HasRefreshTokenExpired());
    }

    [Fact]
    public async Task ACallbackWithAnotherStateFailsTheLogin()
    {
        // ReturnsOtherState makes /authorize redirect with state "other" instead of the state it
        // was sent.
        using var identity = new TestIdentityService { ReturnsOtherState = true };
        var service = new OAuthService(identity.Configuration());

        var login = await service.LoginAsync();

        Assert.Equal(ExecutionStatus.Failed, login.Status);
        Assert.Contains("State", login.Message);
        // After the state mismatch, no token may be stored.
        Assert.Null(service.AccessToken);
    }
}
