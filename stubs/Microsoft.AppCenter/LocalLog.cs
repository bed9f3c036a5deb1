// Stand-in for the App Center service that App Center's calls report to: each event becomes one line of
// <LocalApplicationData>/appcenter.log (time, kind, text, properties).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// The local file App Center's events are written to.
    /// </summary>
    internal static class LocalLog
    {
        private static readonly object Gate = new object();

        /// <summary>
        /// The log file.
        /// </summary>
        internal static string FilePath =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "appcenter.log");

        /// <summary>
        /// Writes one event as one line.
        /// </summary>
        internal static void Write(string kind, string text, IDictionary<string, string> properties = null)
        {
            var line = DateTimeOffset.Now.ToString("o") + "\t" + kind + "\t" + OneLine(text);
            if (properties?.Count > 0)
            {
                line += "\t" + string.Join("; ", properties.Select(p => p.Key + "=" + OneLine(p.Value)));
            }

            lock (Gate)
            {
                File.AppendAllText(FilePath, line + Environment.NewLine);
            }
        }

        private static string OneLine(string text)
        {
            return text?.Replace("\r", string.Empty).Replace("\n", "\\n");
        }
    }
}
