// Stand-in for Xamarin.Essentials' WebAuthenticatorResult (the served package only throws on netstandard).
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The parameters the sign-in page sent back to the app.
    /// </summary>
    public class WebAuthenticatorResult
    {
        /// <summary>
        /// Creates a result holding <paramref name="properties"/>.
        /// </summary>
        public WebAuthenticatorResult(IDictionary<string, string> properties)
        {
            Properties = new Dictionary<string, string>(properties);
        }

        /// <summary>
        /// The callback address's query and fragment parameters.
        /// </summary>
        public Dictionary<string, string> Properties { get; }
    }
}
