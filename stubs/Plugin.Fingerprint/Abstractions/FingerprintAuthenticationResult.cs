// Stand-in for Plugin.Fingerprint's FingerprintAuthenticationResult: the outcome of a scan.
namespace Plugin.Fingerprint.Abstractions
{
    /// <summary>
    /// The outcome of a fingerprint scan.
    /// </summary>
    public class FingerprintAuthenticationResult
    {
        /// <summary>
        /// Whether the enrolled finger was found.
        /// </summary>
        public bool Authenticated { get; set; }

        /// <summary>
        /// Why the scan failed.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
