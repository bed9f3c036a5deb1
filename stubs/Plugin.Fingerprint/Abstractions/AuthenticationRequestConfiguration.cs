// Stand-in for Plugin.Fingerprint's AuthenticationRequestConfiguration: what the fingerprint prompt says.
namespace Plugin.Fingerprint.Abstractions
{
    /// <summary>
    /// The fingerprint prompt.
    /// </summary>
    public class AuthenticationRequestConfiguration
    {
        /// <summary>
        /// Creates a prompt that shows <paramref name="reason"/>.
        /// </summary>
        public AuthenticationRequestConfiguration(string reason)
        {
            Reason = reason;
        }

        /// <summary>
        /// Why the fingerprint is asked for.
        /// </summary>
        public string Reason { get; }
    }
}
