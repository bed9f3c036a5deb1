// Stand-in for Microsoft.AppCenter.Analytics' Analytics: each event is written to the local App Center log.
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
    /// <summary>
    /// Tracks usage events.
    /// </summary>
    public static class Analytics
    {
        /// <summary>
        /// Tracks the event <paramref name="name"/> with its <paramref name="properties"/>.
        /// </summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            LocalLog.Write("Event", name, properties);
        }
    }
}
