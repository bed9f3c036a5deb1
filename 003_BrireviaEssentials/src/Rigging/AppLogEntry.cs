using System;
using System.Collections.Generic;
using Brirevia.Essentials.Enumerations;

namespace Brirevia.Essentials.Rigging
{
    /// <summary>
    /// One entry of an application log, made from one call of a logger.
    /// </summary>
    public class AppLogEntry
    {
        /// <summary>
        /// Gets or sets the exception that was logged, if any.
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// Gets or sets the parameters passed with the log entry.
        /// </summary>
        public List<LogParameter> LogParameters { get; set; } = new List<LogParameter>();

        /// <summary>
        /// Gets or sets the message of the log entry.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the name of the log entry.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the logging targets of the entry.
        /// </summary>
        public LogTarget Target { get; set; }
    }
}
