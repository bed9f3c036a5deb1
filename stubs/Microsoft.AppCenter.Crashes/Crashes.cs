// Stand-in for Microsoft.AppCenter.Crashes' Crashes: each handled error is written to the local App Center log.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>
    /// Tracks errors.
    /// </summary>
    public static class Crashes
    {
        /// <summary>
        /// Tracks the handled <paramref name="exception"/> with its <paramref name="properties"/>.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            LocalLog.Write("Error", exception.ToString(), properties);
        }
    }
}
