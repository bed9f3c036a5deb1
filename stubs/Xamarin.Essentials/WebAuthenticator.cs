// Stand-in for Xamarin.Essentials' WebAuthenticator (the served package only throws on netstandard). It does the
// browser's part: it requests the sign-in address over HTTP (through HTTPS_PROXY to the servers stand-in) and follows
// the redirects until one leads to the app's callback address, whose parameters it returns.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Signs the user in through the browser.
    /// </summary>
    public static class WebAuthenticator
    {
        /// <summary>
        /// Opens <paramref name="url"/> and returns the parameters of the redirect to <paramref name="callbackUrl"/>.
        /// </summary>
        public static async Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
        {
            using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                for (var hop = 0; hop < 20; hop++)
                {
                    using (var response = await client.GetAsync(url))
                    {
                        var location = response.Headers.Location;
                        if ((int)response.StatusCode < 300 || (int)response.StatusCode >= 400 || location == null)
                            throw new TaskCanceledException($"The sign-in page answered {(int)response.StatusCode} {response.ReasonPhrase} and did not return to the app.");

                        url = location.IsAbsoluteUri ? location : new Uri(url, location);
                        if (url.GetLeftPart(UriPartial.Path).TrimEnd('/').StartsWith(callbackUrl.GetLeftPart(UriPartial.Path).TrimEnd('/'), StringComparison.OrdinalIgnoreCase))
                            return new WebAuthenticatorResult(Parameters(url));
                    }
                }
            }
            throw new TaskCanceledException("The sign-in page redirected too often.");
        }

        private static Dictionary<string, string> Parameters(Uri uri)
        {
            var parameters = new Dictionary<string, string>();
            foreach (var part in (uri.Query.TrimStart('?') + "&" + uri.Fragment.TrimStart('#')).Split('&'))
            {
                if (part.Length == 0)
                    continue;
                var pair = part.Split(new[] { '=' }, 2);
                parameters[WebUtility.UrlDecode(pair[0])] = pair.Length > 1 ? WebUtility.UrlDecode(pair[1]) : string.Empty;
            }
            return parameters;
        }
    }
}
