using System;
using System.Collections.Generic;
using System.Linq;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Extended.Interfaces;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Brirevia.Essentials.Xam.Extended.Rigging
{
    /// <summary>
    /// Logger that keeps each entry in its <see cref="AppLog"/> and writes it to the console, App Center and the
    /// Brirevia log, as far as both the entry's targets and the settings allow. A parameter goes to a logger only
    /// when its own target includes that logger.
    /// </summary>
    public class AppLogger : IAppLogger
    {
        /// <summary>
        /// Creates a logger with a new <see cref="Rigging.AppLog"/> over the settings.
        /// </summary>
        /// <param name="appSettings">The settings that switch each logger on or off.</param>
        public AppLogger(IAppSettings appSettings)
        {
            AppSettings = appSettings;
            AppLog = new AppLog(appSettings);
        }

        /// <inheritdoc />
        public IAppLog AppLog { get; set; }

        /// <inheritdoc />
        public bool LogDataValues { get; set; }

        /// <summary>
        /// The settings that switch each logger on or off.
        /// </summary>
        protected IAppSettings AppSettings { get; }

        /// <inheritdoc />
        public void Log(string name, string message, string suggestion = null, List<object> dataValues = null, LogTarget logTarget = LogTarget.All, LogTarget appAndDeviceInfoLogTarget = LogTarget.None, params LogParameter[] logParameters)
        {
            Log(new AppLogEntry { Name = name, Message = message, Target = logTarget }, suggestion, dataValues, appAndDeviceInfoLogTarget, logParameters);
        }

        /// <inheritdoc />
        public void Log(Exception exception, string suggestion = null, List<object> dataValues = null, LogTarget logTarget = LogTarget.All, LogTarget appAndDeviceInfoLogTarget = LogTarget.All, params LogParameter[] logParameters)
        {
            Log(new AppLogEntry { Name = exception.GetType().Name, Message = exception.Message, Exception = exception, Target = logTarget }, suggestion, dataValues, appAndDeviceInfoLogTarget, logParameters);
        }

        /// <summary>
        /// Writes an entry to the Brirevia log. The base keeps it only in <see cref="AppLog"/>; apps override this to
        /// send it on to their log service.
        /// </summary>
        /// <param name="appLogEntry">The entry.</param>
        protected virtual void LogToBrirevia(AppLogEntry appLogEntry)
        {
        }

        private static Dictionary<string, string> GetProperties(AppLogEntry appLogEntry, LogTarget logTarget)
        {
            var properties = new Dictionary<string, string>();
            foreach (var logParameter in appLogEntry.LogParameters.Where(w => w.LogTarget.HasFlag(logTarget)))
                properties[logParameter.Key] = logParameter.Value;
            return properties;
        }

        private void Log(AppLogEntry appLogEntry, string suggestion, List<object> dataValues, LogTarget appAndDeviceInfoLogTarget, LogParameter[] logParameters)
        {
            if (!string.IsNullOrWhiteSpace(suggestion))
                appLogEntry.LogParameters.Add(new LogParameter(ParameterNames.Suggestion, suggestion));
            if (LogDataValues && dataValues?.Count > 0)
                appLogEntry.LogParameters.Add(new LogParameter(ParameterNames.Data, string.Join(", ", dataValues)));
            appLogEntry.LogParameters.AddRange(logParameters?.Where(w => w != null) ?? Enumerable.Empty<LogParameter>());
            if (appAndDeviceInfoLogTarget != LogTarget.None)
                foreach (var parameters in new[] { AppLog.GetAppInfoLogParameters(appAndDeviceInfoLogTarget), AppLog.GetDeviceInfoLogParameters(appAndDeviceInfoLogTarget), AppLog.GetConnectivityLogParameters(appAndDeviceInfoLogTarget) })
                    appLogEntry.LogParameters.AddRange(parameters ?? new LogParameter[0]);

            AppLog.LogEntries.Add(appLogEntry);
            while (AppLog.LogEntries.Count > AppLog.MaximumNumberOfLogEntriesAllowed)
                AppLog.LogEntries.RemoveAt(0);

            if (AppSettings.UseConsoleLogger && appLogEntry.Target.HasFlag(LogTarget.Console))
            {
                Console.WriteLine($"[{appLogEntry.Name}] {appLogEntry.Message}");
                foreach (var property in GetProperties(appLogEntry, LogTarget.Console))
                    Console.WriteLine($"   {property.Key}: {property.Value}");
                if (appLogEntry.Exception != null)
                    Console.WriteLine(appLogEntry.Exception.ToFormattedString());
            }

            if (AppSettings.UseAppCenterLogger && appLogEntry.Target.HasFlag(LogTarget.AppCenter))
            {
                if (appLogEntry.Exception != null)
                    Crashes.TrackError(appLogEntry.Exception, GetProperties(appLogEntry, LogTarget.AppCenter));
                else
                    Analytics.TrackEvent(appLogEntry.Name, GetProperties(appLogEntry, LogTarget.AppCenter));
            }

            if (AppSettings.UseBrireviaLogger && appLogEntry.Target.HasFlag(LogTarget.Brirevia))
                LogToBrirevia(appLogEntry);
        }
    }
}
