// Stand-in for Xamarin.Essentials' Connectivity (the served package only throws on netstandard). The network state is
// set by the phone stand-in, which raises ConnectivityChanged as a phone does when the network comes or goes.
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The device's network state.
    /// </summary>
    public static class Connectivity
    {
        private static NetworkAccess networkAccess = NetworkAccess.Internet;

        /// <summary>
        /// How far the network reaches; setting it (the phone) raises <see cref="ConnectivityChanged"/> when it changes.
        /// </summary>
        public static NetworkAccess NetworkAccess
        {
            get => networkAccess;
            set
            {
                if (networkAccess == value)
                    return;
                networkAccess = value;
                ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(value, ConnectionProfiles));
            }
        }

        /// <summary>
        /// The connections that are up (set by the phone).
        /// </summary>
        public static IEnumerable<ConnectionProfile> ConnectionProfiles { get; set; } = new[] { ConnectionProfile.WiFi };

        /// <summary>
        /// Raised when <see cref="NetworkAccess"/> changes.
        /// </summary>
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}
