// Stand-in for Xamarin.Essentials' ConnectivityChangedEventArgs (the served package only throws on netstandard).
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The network state after a change.
    /// </summary>
    public class ConnectivityChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for <paramref name="access"/> over <paramref name="connectionProfiles"/>.
        /// </summary>
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        /// <summary>
        /// How far the network now reaches.
        /// </summary>
        public NetworkAccess NetworkAccess { get; }

        /// <summary>
        /// The connections now up.
        /// </summary>
        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }
}
