using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Extended.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace Brirevia.Essentials.Xam.Extended.Rigging
{
    /// <summary>
    /// Holds app, device and connectivity information that is attached to log entries.
    /// </summary>
    public class AppLog : IAppLog
    {
        private readonly IAppSettings appSettings;
        /// <summary>
        /// Each instance gets a new identifier, so entries from separate AppLog instances can be
        /// told apart.
        /// </summary>
        public string AppLogID { get; set; } = Guid.NewGuid().ToString();
        public IList<AppLogEntry> LogEntries { get; set; } = new List<AppLogEntry>();
        public int MaximumNumberOfLogEntriesAllowed { get; set; } = 100;
        public int MaximumNumberOfLogParametersAllowed { get; set; } = 50;

        public AppLog(IAppSettings appSettings)
        {
            // AppMode is read from these settings on every access, so later changes to the
            // settings show through.
            this.appSettings = appSettings;
            AppName = AppInfo.Name;
            // Combines the display version and the build, for example "1.2.0 (34)".
            AppVersion = AppInfo.VersionString + " (" + AppInfo.BuildString + ")";
            DeviceIdiom = DeviceInfo.Idiom.ToString();
            DeviceManufacturer = DeviceInfo.Manufacturer;
            DeviceModel = DeviceInfo.Model;
            DeviceName = DeviceInfo.Name;
            DeviceOsVersion = DeviceInfo.VersionString;
            DevicePlatform = DeviceInfo.Platform.ToString();
            DeviceType = DeviceInfo.DeviceType.ToString();
            // Snapshot taken at construction, so later changes in connectivity are not reflected
            // in ConnectionType. The Count check skips the loop when there are no profiles,
            // leaving ConnectionType null.
            if (Connectivity.ConnectionProfiles != null && Connectivity.ConnectionProfiles.Count() > 0)
            {
                foreach (var c in Connectivity.ConnectionProfiles)
                {
                    // ConnectionType starts null, so the first profile is written without a
                    // separator. With two profiles the result reads like "WiFi, Cellular".
                    if (!string.IsNullOrEmpty(ConnectionType))
                        ConnectionType += ", ";
                    ConnectionType += c.ToString();
                }
            }
        }

        #region IAppLog Implementation

        /// <summary>
        /// Gets the mode that the app is executing under.
        /// </summary>
        /// <remarks>
        /// Outside of setting in the app settings, the use of this property is discouraged. Having the app enhance functionality in debug mode 
        /// should never be done. When coding, development aids should be provided but those aids should mimic real functionality.
        /// </remarks>
        public AppMode AppMode { get => appSettings.AppMode; set { } }

        /// <summary>
        /// Gets and sets the app name value.
        /// </summary>
        public string AppName { get; set; }

        /// <summary>
        /// Gets and sets the app version value.
        /// </summary>
        public string AppVersion { get; set; }

        /// <summary>
        /// Gets and sets the device connection type value.
        /// </summary>
        public string ConnectionType { get; set; }

        /// <summary>
        /// Gets and sets the device idiom value.
        /// </summary>
        public string DeviceIdiom { get; set; }

        /// <summary>
        /// Gets and sets the device manufacturer value.
        /// </summary>
        public string DeviceManufacturer { get; set; }

        /// <summary>
        /// Gets and sets the device model value.
        /// </summary>
        public string DeviceModel { get; set; }

        /// <summary>
        /// Gets and sets the device name value.
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets and sets the device OS version.
        /// </summary>
        public string DeviceOsVersion { get; set; }

        /// <summary>
        /// Gets and sets the device platform value.
        /// </summary>
        public string DevicePlatform { get; set; }

        /// <summary>
        /// Gets and sets the device type.
        /// </summary>
        public string DeviceType { get; set; }

        ///<inheritdoc/>
        public List<LogParameter> LogParameters { get; set; }

        /// <summary>
        /// Returns an array of <see cref="LogParameter"/> objects built from the app info properties and values, each tagged
        /// with the target passed to this method, or null when there are none.
        /// </summary>
        /// <param name="logTarget">The <see cref="LogTarget"/> target to assign to the parameters.</param>
        public LogParameter[] GetAppInfoLogParameters(LogTarget logTarget)
        {
            // Properties that are null, empty or whitespace are left out rather than logged as
            // blank values.
            List<LogParameter> parameters = new List<LogParameter>();
            if (!string.IsNullOrWhiteSpace(AppName))
                parameters.Add(new LogParameter(nameof(AppName), AppName, logTarget));
            if (!string.IsNullOrWhiteSpace(AppVersion))
                parameters.Add(new LogParameter(nameof(AppVersion), AppVersion, logTarget));
            // Returns null rather than an empty array when both values are missing, so callers
            // must check for null.
            if (parameters.Count > 0)
                return parameters.ToArray();
            return null;
        }

        /// <summary>
        /// Returns an array of <see cref="LogParameter"/> objects built from the connectivity properties and values, each tagged
        /// with the target passed to this method.
        /// </summary>
        /// <param name="logTarget">The <see cref="LogTarget"/> target to assign to the parameters.</param>
        public LogParameter[] GetConnectivityLogParameters(LogTarget logTarget)
        {
            List<LogParameter> parameters = new List<LogParameter>();
            if (!string.IsNullOrWhiteSpace(ConnectionType))
                parameters.Add(new LogParameter(nameof(ConnectionType), ConnectionType, logTarget));
            // Unlike ConnectionType, network access is read live on each call. Constrained
            // internet still counts as online.
            bool isOnline = (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet ||
                Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.ConstrainedInternet);
            parameters.Add(new LogParameter("IsOnline", isOnline.ToString(), logTarget));
            // The result is never null and always holds at least the IsOnline entry, even when
            // ConnectionType is blank.
            return parameters.ToArray();
        }

        /// <summary>
        /// Returns an array of <see cref="LogParameter"/> objects built from the device info properties and values, each tagged
        /// with the target passed to this method, or null when there are none.
        /// </summary>
        /// <param name="logTarget">The <see cref="LogTarget"/> target to assign to the parameters.</param>
        public LogParameter[] GetDeviceInfoLogParameters(LogTarget logTarget)
        {
            // Each device property is added only when it has visible text. The order of the list
            // follows the order of these checks.
            List<LogParameter> parameters = new List<LogParameter>();
            if (!string.IsNullOrWhiteSpace(DeviceIdiom))
                parameters.Add(new LogParameter(nameof(DeviceIdiom), DeviceIdiom, logTarget));
            if (!string.IsNullOrWhiteSpace(DeviceManufacturer))
                parameters.Add(new LogParameter(nameof(DeviceManufacturer), DeviceManufacturer, logTarget));
            if (!string.IsNullOrWhiteSpace(DeviceModel))
                parameters.Add(new LogParameter(nameof(DeviceModel), DeviceModel, logTarget));
            if (!string.IsNullOrWhiteSpace(DeviceName))
                parameters.Add(new LogParameter(nameof(DeviceName), DeviceName, logTarget));
            if (!string.IsNullOrWhiteSpace(DeviceOsVersion))
                parameters.Add(new LogParameter(nameof(DeviceOsVersion), DeviceOsVersion, logTarget));
            if (!string.IsNullOrWhiteSpace(DevicePlatform))
                parameters.Add(new LogParameter(nameof(DevicePlatform), DevicePlatform, logTarget));
            if (!string.IsNullOrWhiteSpace(DeviceType))
                parameters.Add(new LogParameter(nameof(DeviceType), DeviceType, logTarget));
            // Returns null, not an empty array, when every device value is blank. This matches
            // GetAppInfoLogParameters, so callers can treat both the same way.
            if (parameters.Count > 0)
                return parameters.ToArray();
            return null;
        }

        #endregion IAppLog Implementation
    }
}
