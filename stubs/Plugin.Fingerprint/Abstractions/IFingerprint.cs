// Stand-in for Plugin.Fingerprint's IFingerprint: what the fingerprint sensor offers.
using System.Threading.Tasks;

namespace Plugin.Fingerprint.Abstractions
{
    /// <summary>
    /// A fingerprint sensor.
    /// </summary>
    public interface IFingerprint
    {
        /// <summary>
        /// Whether the sensor can be used; completes at once.
        /// </summary>
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);

        /// <summary>
        /// Asks the user for a fingerprint.
        /// </summary>
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig);
    }
}
