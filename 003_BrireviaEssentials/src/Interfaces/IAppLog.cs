using System.Collections.Generic;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Rigging;

namespace Brirevia.Essentials.Interfaces
{
    /// <summary>
    /// This interface defines a logging object.
    /// </summary>
    public interface IAppLog
    {
        /// <summary>
        /// Gets or sets the app log ID.
        /// </summary>
        string AppLogID { get; set; }

        /// <summary>
        /// Gets or sets the mode of the application.
        /// </summary>
        AppMode AppMode { get; set; }

        /// <summary>
        /// Gets or sets the name of the application.
        /// </summary>
        string AppName { get; set; }

        /// <summary>
        /// Gets or sets the version of the application.
        /// </summary>
        string AppVersion { get; set; }

        /// <summary>
        /// Gets or sets the device idiom.
        /// </summary>
        string DeviceIdiom { get; set; }

        /// <summary>
        /// Gets or sets the device manufacturer.
        /// </summary>
        string DeviceManufacturer { get; set; }

        /// <summary>
        /// Gets or sets the device model.
        /// </summary>
        string DeviceModel { get; set; }

        /// <summary>
        /// Gets or sets the device name.
        /// </summary>
        string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets the device OS version.
        /// </summary>
        string DeviceOsVersion { get; set; }

        /// <summary>
        /// Gets or sets the device platform.
        /// </summary>
        string DevicePlatform { get; set; }

        /// <summary>
        /// Gets or sets the device type.
        /// </summary>
        string DeviceType { get; set; }

        /// <summary>
        /// Gets or sets the list of log entries for the log.
        /// </summary>
        IList<AppLogEntry> LogEntries { get; set; }

        /// <summary>
        /// Gets or sets the list of log parameters.
        /// </summary>
        List<LogParameter> LogParameters { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of log entries allowed.
        /// </summary>
        int MaximumNumberOfLogEntriesAllowed { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of log parameters the implementing class supports.
        /// </summary>
        int MaximumNumberOfLogParametersAllowed { get; set; }

        /// <summary>
        /// Gets the parameters related to app and device information used for logging.
        /// </summary>
        /// <param name="logTarget">The logging target.</param>
        /// <returns>Collection of log parameters related to app information used for logging.</returns>
        LogParameter[] GetAppInfoLogParameters(LogTarget logTarget);

        /// <summary>
        /// Gets the parameters related to connectivity used for logging.
        /// </summary>
        /// <param name="logTarget">The logging target.</param>
        /// <returns>Collection of log parameters related to connectivity used for logging.</returns>
        LogParameter[] GetConnectivityLogParameters(LogTarget logTarget);

        /// <summary>
        /// Gets the parameters related to device information used for logging.
        /// </summary>
        /// <param name="logTarget">The logging target.</param>
        /// <returns>Collection of log parameters related to device information used for logging.</returns>
        LogParameter[] GetDeviceInfoLogParameters(LogTarget logTarget);
    }
}
