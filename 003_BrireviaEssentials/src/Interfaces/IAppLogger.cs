using System;
using System.Collections.Generic;

namespace Brirevia.Essentials.Interfaces
{
    using Brirevia.Essentials.Enumerations;
    using Brirevia.Essentials.Rigging;

    /// <summary>
    /// This interface is a standard for logging information.
    /// </summary>
    public interface IAppLogger
    {
        /// <summary>
        /// Gets or sets the AppLog instance used internal for the logger.
        /// </summary>
        IAppLog AppLog { get; set; }

        /// <summary>
        /// Gets or sets a value determining whether data values are logged.
        /// </summary>
        bool LogDataValues { get; set; }

        /// <summary>
        /// Logs information for analysis of the run-time properties and events involving an application.
        /// </summary>
        /// <param name="name">The name associated with the log.</param>
        /// <param name="message">The message associated with the log.</param>
        /// <param name="suggestion">Suggestion related to why this log occurred.</param>
        /// <param name="dataValues">Data values to assist with debugging.</param>
        /// <param name="logTarget">The logging target.</param>
        /// <param name="appAndDeviceInfoLogTarget">The logging target for app and device info.</param>
        /// <param name="logParameters">Optional parameters to pass into the log entry.</param>
        void Log(string name, string message, string suggestion = null, List<object> dataValues = null, LogTarget logTarget = LogTarget.All, LogTarget appAndDeviceInfoLogTarget = LogTarget.None, params LogParameter[] logParameters);

        /// <summary>
        /// Logs an exception for analysis of the run-time properties and events involving an application.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="suggestion">Suggestion related to why this exception occurred.</param>
        /// <param name="dataValues">Data values to assist with debugging.</param>
        /// <param name="logTarget">The logging target.</param>
        /// <param name="appAndDeviceInfoLogTarget">The logging target for app and device info.</param>
        /// <param name="logParameters">Optional parameters to pass into the log entry.</param>
        void Log(Exception exception, string suggestion = null, List<object> dataValues = null, LogTarget logTarget = LogTarget.All, LogTarget appAndDeviceInfoLogTarget = LogTarget.All, params LogParameter[] logParameters);
    }
}
