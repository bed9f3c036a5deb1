/*
 * Runs an OAuth2 authorization-code sign-in with an S256 code challenge through Xamarin.Essentials
 * WebAuthenticator, then keeps and refreshes the resulting tokens. LoginAsync builds the authorize
 * URI, which creates a new verifier, challenge and state nonce held in fields. It then opens the
 * browser, checks the returned state against the nonce, and exchanges the code plus verifier for
 * tokens. Login and refresh both go through GetTokenAsync, which posts the form, stores the tokens
 * in TokenData, downloads the public certificate and validates the access token.
 * GetAccessTokenAsync is the read path: it returns the cached token, otherwise refreshes, and
 * otherwise fails. The verifier and nonce are overwritten by each login, so one LoginAsync must
 * finish before another starts on the same instance.
 */
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Xamarin.Essentials;

namespace Brirevia.Essentials.Xam.Rigging
{
    public class OAuth2Service : IOAuth2Service
    {
        #region Private Fields

        private string codeChallenge = "";
        /// <summary>
        /// Written as a side effect of GenerateCodeChallenge. LoginAsync sends it in the code
        /// exchange so the server can hash it and compare the result with the challenge from the
        /// authorize request.
        /// </summary>
        private string codeVerifier = "";
        /// <summary>
        /// Backing field for TokenData. GetTokenAsync tests this field directly, because the getter
        /// would replace a null with an empty instance and hide a failed deserialization.
        /// </summary>
        private OAuth2TokenData tokenData;
        private readonly JsonSerializerSettings serializerSettings;
        /// <summary>
        /// A new 32-hex-digit GUID for each authorize request; WebAuthenticatorResponse compares
        /// the returned state value against it.
        /// </summary>
        private string stateNonce = "";

        #endregion

        /// <summary>
        /// Turns the WebAuthenticator callback into a Response. An error property gives
        /// Unsuccessful, a code whose state matches the nonce gives Successful, and a state that
        /// does not match gives Failed.
        /// </summary>
        internal class WebAuthenticatorResponse : Response
        {
            #region Public Properties

            public string AuthorizationCode { get; }
            private string State { get; }

            #endregion

            #region Constructor

            public WebAuthenticatorResponse(WebAuthenticatorResult webAuthenticatorResult, OAuth2Service oAuth2Service)
            {
                if (webAuthenticatorResult == null)
                {
                    Message = "Xamarin Essentials call to authenticate returned a null result.";
                    Status = ExecutionStatus.Failed;
                    return;
                }
                // The error check runs before the code is read, so a callback that carries both an
                // error and a code is treated as an error.
                if (webAuthenticatorResult.Properties.ContainsKey("error") == true)
                {
                    Message = webAuthenticatorResult.Properties["error"];
                    Status = ExecutionStatus.Unsuccessful;
                    return;
                }
                if (webAuthenticatorResult.Properties.ContainsKey("code"))
                {
                    AuthorizationCode = webAuthenticatorResult.Properties["code"];
                }
                if (webAuthenticatorResult.Properties.ContainsKey("state"))
                {
                    State = webAuthenticatorResult.Properties["state"];
                }

                // If either the code or the state is missing or blank, no branch sets Status, so
                // the result keeps Response's default status and has no message.
                if (string.IsNullOrWhiteSpace(AuthorizationCode) == false &&
                    string.IsNullOrWhiteSpace(State) == false)
                {
                    // A nested class may read the outer service's private field. It holds the
                    // nonce set by the CreateAuthorizationRequestUri call of this same login.
                    if (State == oAuth2Service.stateNonce)
                    {
                        Status = ExecutionStatus.Successful;
                    }
                    else
                    {
                        Message = "Sent State value did not match returned State value.";
                        Status = ExecutionStatus.Failed;
                    }
                }
            }

            #endregion
        }

        #region Constructor

        public OAuth2Service(IOAuth2Configuration oauth2Configuration)
        {
            // JsonProperty attributes on the token and error types override the camel-case names.
            // NullValueHandling.Ignore means JSON nulls leave the property's default value.
            serializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                NullValueHandling = NullValueHandling.Ignore
            };
            serializerSettings.Converters.Add(new StringEnumConverter());
            OAuth2Configuration = oauth2Configuration;
        }

        #endregion

        #region Public Properties

        public IOAuth2Configuration OAuth2Configuration { get; }

        public OAuth2TokenData TokenData
        {
            // Creates an empty instance on first read, so TokenData is never null; an empty
            // instance has blank tokens, which the expiry checks report as expired.
            get { return tokenData ?? (tokenData = new OAuth2TokenData()); }
            set { tokenData = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Tries three sources in order: the cached access token while HasAccessTokenExpired is
        /// false, then a refresh while the refresh token is still valid, and otherwise an
        /// Unsuccessful result with a null value.
        /// </summary>
        public async Task<IResponse<string>> GetAccessTokenAsync()
        {
            try
            {
                if (HasAccessTokenExpired() == false)
                {
                    return new Response<string>
                    {
                        Status = ExecutionStatus.Successful,
                        Value = TokenData.AccessToken
                    };
                }
                if (HasRefreshTokenExpired() == false)
                {
                    IResponse response = await RefreshAccessTokenAsync();
                    if (response.WasSuccessful() == true)
                    {
                        return new Response<string>
                        {
                            Status = ExecutionStatus.Successful,
                            Value = TokenData.AccessToken
                        };
                    }
                    // A failed refresh passes its message and status through unchanged, so callers
                    // see the token endpoint's error text.
                    return new Response<string>
                    {
                        Message = response.Message,
                        Status = response.Status
                    };
                }
                return new Response<string>
                {
                    Message = "Access token and Refresh token are missing or expired.",
                    Status = ExecutionStatus.Unsuccessful,
                    Value = null
                };
            }
            catch (Exception e)
            {
                return new Response<string>
                {
                    Message = e.Message,
                    Status = ExecutionStatus.Failed
                };
            }
        }

        /// <summary>
        /// Counts as expired once no more than TokenExpirationOffsetInMinutes remain. With expiry
        /// 10 minutes away and an offset of 5, 10 &lt;= 5 is false, so the token is still used;
        /// with 4 minutes left it is expired. Local DateTime.Now matches how ParseToken set the
        /// date.
        /// </summary>
        public bool HasAccessTokenExpired()
        {
            if (string.IsNullOrWhiteSpace(TokenData?.AccessToken) == false)
            {
                return (TokenData.AccessTokenExpirationDate - DateTime.Now).TotalMinutes <= OAuth2Configuration.TokenExpirationOffsetInMinutes;
            }
            return true;
        }

        /// <summary>
        /// Uses the same rule and the same offset as the access-token check, applied to
        /// RefreshTokenExpirationDate.
        /// </summary>
        public bool HasRefreshTokenExpired()
        {
            if (string.IsNullOrWhiteSpace(TokenData?.RefreshToken) == false)
            {
                return (TokenData.RefreshTokenExpirationDate - DateTime.Now).TotalMinutes <= OAuth2Configuration.TokenExpirationOffsetInMinutes;
            }
            return true;
        }

        public async Task<IResponse> LoginAsync()
        {
            try
            {
                // CreateAuthorizationRequestUri runs while the AuthenticateAsync arguments are
                // built. It sets the nonce and verifier that the callback check and the code
                // exchange below then read.
                WebAuthenticatorResult webAuthenticatorResult = await WebAuthenticator.AuthenticateAsync(CreateAuthorizationRequestUri(), OAuth2Configuration.RedirectUri);
                WebAuthenticatorResponse webAuthenticatorResponse = new WebAuthenticatorResponse(webAuthenticatorResult, this);
                // A null result, an error callback or a state mismatch is returned as it is, and
                // no token request is made.
                if (webAuthenticatorResponse.WasSuccessful() == false)
                {
                    return webAuthenticatorResponse;
                }
                List<KeyValuePair<string, string>> requestParameters = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("client_id", OAuth2Configuration.ClientID),
                    new KeyValuePair<string, string>("code", webAuthenticatorResponse.AuthorizationCode),
                    new KeyValuePair<string, string>("code_verifier", codeVerifier),
                    new KeyValuePair<string, string>("redirect_uri", OAuth2Configuration.RedirectUri.AbsoluteUri),
                    new KeyValuePair<string, string>("grant_type", "authorization_code")
                };
                // The code exchange posts to RefreshUri, the same endpoint RefreshAccessTokenAsync
                // uses; redirect_uri repeats the value sent in the authorize request.
                return await GetTokenAsync(OAuth2Configuration.RefreshUri.AbsoluteUri, requestParameters);
            }
            catch (Exception e)
            {
                return new Response(ExecutionStatus.Failed, e.ToFormattedString());
            }
        }

        public async Task<IResponse> RefreshAccessTokenAsync()
        {
            try
            {
                // GetAccessTokenAsync calls this only after HasRefreshTokenExpired has confirmed a
                // non-blank, unexpired refresh token.
                List<KeyValuePair<string, string>> requestParameters = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("client_id", OAuth2Configuration.ClientID),
                    new KeyValuePair<string, string>("refresh_token", TokenData.RefreshToken),
                    new KeyValuePair<string, string>("redirect_uri", OAuth2Configuration.RedirectUri.AbsoluteUri),
                    new KeyValuePair<string, string>("grant_type", "refresh_token")
                };
                return await GetTokenAsync(OAuth2Configuration.RefreshUri.AbsoluteUri, requestParameters);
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

        #region Private Methods

        private Uri CreateAuthorizationRequestUri()
        {
            // Each call creates a new challenge, verifier and nonce, replacing those from any
            // earlier call on this instance.
            codeChallenge = GenerateCodeChallenge();
            stateNonce = Guid.NewGuid().ToString("N");
            // sdk_scope carries the CareFabricScope from the last parsed token, so it is null
            // until a token has been parsed or TokenData has been set.
            List<KeyValuePair<string, string>> requestParameters = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("client_id", OAuth2Configuration.ClientID),
                        new KeyValuePair<string, string>("code_challenge", codeChallenge),
                        new KeyValuePair<string, string>("code_challenge_method", "S256"),
                        new KeyValuePair<string, string>("redirect_uri", OAuth2Configuration.RedirectUri.AbsoluteUri),
                        new KeyValuePair<string, string>("response_type", "code"),
                        new KeyValuePair<string, string>("scope", OAuth2Configuration.AuthorizeScope),
                        new KeyValuePair<string, string>("sdk_scope", TokenData.CareFabricScope),
                        new KeyValuePair<string, string>("state", stateNonce),
                        new KeyValuePair<string, string>("user_type", OAuth2Configuration.UserType)
                    };
            return CreateParameterizedUri(OAuth2Configuration.AuthorizeUri.AbsoluteUri, requestParameters);
        }

        private Uri CreateParameterizedUri(string rootUrl, IList<KeyValuePair<string, string>> urlParameters = null)
        {
            string urlWithParameters = rootUrl;
            if (urlWithParameters.EndsWith("/"))
            {
                urlWithParameters = urlWithParameters.Substring(0, urlWithParameters.Length - 1);
            }
            urlWithParameters += "?";
            int numberParametersAdded = 0;
            if (urlParameters != null && urlParameters.Count() > 0)
            {
                foreach (KeyValuePair<string, string> urlParameter in urlParameters)
                {
                    string formattedParameter = urlParameter.Key + "=" + HttpUtility.UrlEncode(urlParameter.Value);
                    if (string.IsNullOrEmpty(formattedParameter) == false)
                    {
                        if (numberParametersAdded > 0)
                        {
                            urlWithParameters += "&";
                        }
                        urlWithParameters += formattedParameter;
                        ++numberParametersAdded;
                    }
                }
            }
            return new Uri(urlWithParameters);
        }

        /// <summary>
        /// 32 random bytes become a 43-character verifier: 44 Base64 characters minus one '=' pad.
        /// The verifier is stored in codeVerifier. Its ASCII bytes are hashed with SHA-256, and the
        /// 32-byte hash is encoded the same way to give the S256 challenge.
        /// </summary>
        private string GenerateCodeChallenge()
        {
            RNGCryptoServiceProvider cryptoProvider = new RNGCryptoServiceProvider();
            byte[] randomNumber = new byte[32];
            cryptoProvider.GetBytes(randomNumber);

            codeVerifier = UrlEncodeByteArray(randomNumber);

            byte[] preHashedCodeVerifier = Encoding.ASCII.GetBytes(codeVerifier);
            SHA256Managed sha256 = new SHA256Managed();
            byte[] hash = sha256.ComputeHash(preHashedCodeVerifier);

            return UrlEncodeByteArray(hash);
        }

        /// <summary>
        /// Shared by login and refresh. On HTTP 200 it replaces TokenData with the response,
        /// fetches the certificate through InitAsync, then validates the token with ParseToken. Any
        /// other status is read as an OAuth2 error body.
        /// </summary>
        private async Task<IResponse> GetTokenAsync(string rootUrl, List<KeyValuePair<string, string>> requestParameters)
        {
            try
            {
                // The parameters are sent only in the form body, so the code, verifier and refresh
                // token stay out of the URL.
                Uri authenticationUri = new Uri(rootUrl);
                FormUrlEncodedContent requestContent = new FormUrlEncodedContent(requestParameters);
                requestContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                using (HttpClient httpClient = new HttpClient())
                {
                    HttpResponseMessage httpResponse = await httpClient.PostAsync(authenticationUri, requestContent);
                    string responseData = await httpResponse.Content.ReadAsStringAsync();
                    if (httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // The new tokens replace the old ones before validation. If a later step
                        // fails, their expiration dates remain DateTime.MinValue, so
                        // HasAccessTokenExpired and HasRefreshTokenExpired report them expired.
                        TokenData = JsonConvert.DeserializeObject<OAuth2TokenData>(responseData, serializerSettings);
                        if (tokenData == null)
                        {
                            return new Response(ExecutionStatus.Unsuccessful, "Deserializing the http response returned null.");
                        }
                        // Checking the token needs the sign-in service's public certificate.
                        IResponse initResponse = await OAuth2Configuration.InitAsync();
                        if (initResponse.WasSuccessful() == false)
                        {
                            return initResponse;
                        }
                        return TokenData.ParseToken(OAuth2Configuration);
                    }
                    // A body that is not valid JSON makes this throw, and the catch turns it into
                    // a Failed result; a null result leaves empty quotes in the message.
                    OAuth2Error oauth2Error = JsonConvert.DeserializeObject<OAuth2Error>(responseData, serializerSettings);
                    return new Response(ExecutionStatus.Failed, "OAuth Error: '" + oauth2Error?.Error + "' -- '" + oauth2Error?.ErrorDescription + "'");
                }
            }
            catch (Exception e)
            {
                return new Response(ExecutionStatus.Failed, e.ToFormattedString());
            }
        }

        /// <summary>
        /// Produces unpadded Base64url for the verifier and the challenge; for example, Base64
        /// 'ab+/cd==' becomes 'ab-_cd'.
        /// </summary>
        private string UrlEncodeByteArray(byte[] byteArray)
        {
            return Convert.ToBase64String(byteArray)
                .Split('=')[0] // Remove any trailing '='s
                .Replace('+', '-') // 62nd char of encoding
                .Replace('/', '_'); // 63rd char of encoding
        }

        #endregion
    }
}
