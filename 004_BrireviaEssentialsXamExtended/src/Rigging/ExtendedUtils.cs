/*
 * Gathers app, device and connectivity details from Xamarin.Essentials into three named groups of
 * name/value rows. The result has the shape that the dictionary ToFormattedString extension turns
 * into text.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace Brirevia.Essentials.Xam.Extended.Rigging
{
    /// <summary>
    /// Helpers of the extended Xamarin library.
    /// </summary>
    public static class ExtendedUtils
    {
        /// <summary>
        /// Returns the app's, the device's and the connection's details as groups of name/value rows, as the
        /// <see cref="Pages.SystemDetailsPage"/> shows them.
        /// </summary>
        public static Dictionary<string, List<KeyValuePair<string, string>>> GenerateSystemDetailsData()
        {
            // Converts any value into a text row, and a null value gives null text rather than
            // throwing.
            KeyValuePair<string, string> Row(string name, object value) => new KeyValuePair<string, string>(name, value?.ToString());

            // The keys are the group titles, and the initializer order sets the row order in each
            // group. Version joins two values, so version 1.0.0 and build 1 give "1.0.0 (1)". A
            // null ConnectionProfiles falls back to an empty sequence, which gives an empty
            // Connection row.
            return new Dictionary<string, List<KeyValuePair<string, string>>>
            {
                ["App"] = new List<KeyValuePair<string, string>>
                {
                    Row("Name", AppInfo.Name),
                    Row("Package", AppInfo.PackageName),
                    Row("Version", $"{AppInfo.VersionString} ({AppInfo.BuildString})")
                },
                ["Device"] = new List<KeyValuePair<string, string>>
                {
                    Row("Manufacturer", DeviceInfo.Manufacturer),
                    Row("Model", DeviceInfo.Model),
                    Row("Name", DeviceInfo.Name),
                    Row("Platform", $"{DeviceInfo.Platform} {DeviceInfo.VersionString}"),
                    Row("Idiom", DeviceInfo.Idiom),
                    Row("Type", DeviceInfo.DeviceType)
                },
                ["Connectivity"] = new List<KeyValuePair<string, string>>
                {
                    Row("Network Access", Connectivity.NetworkAccess),
                    Row("Connection", string.Join(", ", Connectivity.ConnectionProfiles ?? Enumerable.Empty<ConnectionProfile>()))
                }
            };
        }
    }
}
