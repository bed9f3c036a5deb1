// Stands in for the configuration of the sign-in service, the scope validation hosts, the app stores and the steward
// data service (data/settings.json).
using Brirevia.Essentials.CareFabric.Cdm.Entities;

namespace Servers
{
    /// <summary>
    /// The settings in data/settings.json.
    /// </summary>
    public class ServerSettings
    {
        /// <summary>Gets or sets the access token lifetime (expires_in).</summary>
        public int AccessTokenLifetimeInSeconds { get; set; } = 3600;

        /// <summary>Gets or sets the refresh token lifetime (refresh_expires_in).</summary>
        public int RefreshTokenLifetimeInSeconds { get; set; } = 604800;

        /// <summary>Gets or sets the scopes the scope validation hosts and the sign-in service know.</summary>
        public List<ScopeListing> Scopes { get; set; } = new List<ScopeListing>();

        /// <summary>Gets or sets the status the steward data service gives an appointment whose visit was started and not undone.</summary>
        public CodedEntry InProgressStatusCode { get; set; }

        /// <summary>Gets or sets the app as the stores publish it.</summary>
        public StoreListing Store { get; set; } = new StoreListing();
    }
}
