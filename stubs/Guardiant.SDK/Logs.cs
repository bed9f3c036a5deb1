// Stand-in for the Guardiant SDK's Logs: the names of its log categories (the code uses them only as names).
namespace Guardiant.SDK.DCS2.Core
{
    /// <summary>
    /// Log names.
    /// </summary>
    public static class Logs
    {
        /// <summary>
        /// Category names.
        /// </summary>
        public enum Category
        {
            CareFabric,
            ExceptionCategory,
            LogEventName
        }
    }
}
