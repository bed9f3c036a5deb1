// Stand-in for Plugin.Fingerprint's CrossFingerprint: the device's fingerprint sensor. What the sensor does is
// state the phone stand-in sets: whether a sensor with an enrolled finger is there, and whether the next scan
// is accepted.
using System;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    /// <summary>
    /// The device's fingerprint sensor.
    /// </summary>
    public static class CrossFingerprint
    {
        /// <summary>
        /// The sensor.
        /// </summary>
        public static IFingerprint Current { get; } = new Sensor();

        /// <summary>
        /// Whether the device has a sensor with a finger enrolled (set by the phone).
        /// </summary>
        public static bool SensorAvailable { get; set; }

        /// <summary>
        /// Whether a scan finds the enrolled finger (set by the phone).
        /// </summary>
        public static bool ScanAccepted { get; set; }

        private sealed class Sensor : IFingerprint
        {
            public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
            {
                return Task.FromResult(SensorAvailable);
            }

            public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig)
            {
                var result = new FingerprintAuthenticationResult { Authenticated = SensorAvailable && ScanAccepted };
                if (!result.Authenticated)
                {
                    result.ErrorMessage = SensorAvailable ? "Fingerprint not recognized." : "Fingerprint sensor not available.";
                }

                // What the phone's own fingerprint prompt shows the user.
                Console.WriteLine($"[phone] fingerprint prompt \"{authRequestConfig.Reason}\": {(result.Authenticated ? "recognized" : result.ErrorMessage)}");

                return Task.FromResult(result);
            }
        }
    }
}
