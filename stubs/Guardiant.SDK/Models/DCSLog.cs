// Stand-in for the Guardiant SDK's DCSLog: one log entry, as posted to the log service (JSON).
using System;
using System.Collections.Generic;

namespace Guardiant.SDK.DCS2.Core.Models
{
    /// <summary>
    /// One log entry.
    /// </summary>
    public class DCSLog
    {
        /// <summary>
        /// The first category tag.
        /// </summary>
        public string Category_1 { get; set; }

        /// <summary>
        /// The second category tag.
        /// </summary>
        public string Category_2 { get; set; }

        /// <summary>
        /// The third category tag.
        /// </summary>
        public string Category_3 { get; set; }

        /// <summary>
        /// The fourth category tag.
        /// </summary>
        public string Category_4 { get; set; }

        /// <summary>
        /// The fifth category tag.
        /// </summary>
        public string Category_5 { get; set; }

        /// <summary>
        /// The environment the entry comes from.
        /// </summary>
        public string Environment { get; set; }

        /// <summary>
        /// The entry's text.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// How serious the entry is.
        /// </summary>
        public LogSeverity Severity { get; set; }

        /// <summary>
        /// The part of the source the entry comes from.
        /// </summary>
        public string Subsource { get; set; }

        /// <summary>
        /// When the entry was made (UTC).
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Further named values.
        /// </summary>
        public Dictionary<string, string> Fields { get; set; }
    }
}
