// Stand-in for Microsoft.AppCenter's AppCenter: starting it writes which services were started to the local
// App Center log. The app secret is a key and is not written.
using System;
using System.Linq;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// Starts App Center's services.
    /// </summary>
    public static class AppCenter
    {
        /// <summary>
        /// Starts <paramref name="services"/> for the app known by <paramref name="appSecret"/>.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            LocalLog.Write("Start", string.Join(", ", services.Select(s => s.Name)));
        }
    }
}
