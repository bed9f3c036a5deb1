namespace Brirevia.Essentials.Enumerations
{
    /// <summary>
    /// This enumeration contains flags to define targets for logging.
    /// </summary>
    [System.Flags]
    public enum LogTarget : int
    {
        /// <summary>
        /// Denotes that all logging is disabled.
        /// </summary>
        None = 0,

        /// <summary>
        /// Denotes to log using App Center.
        /// </summary>
        AppCenter = 1,

        /// <summary>
        /// Denotes to log using the console.
        /// </summary>
        Console = 2,

        /// <summary>
        /// Denotes to log with the Brirevia log files.
        /// </summary>
        Brirevia = 4,

        /// <summary>
        /// Denotes that all logging targets.
        /// </summary>
        All = AppCenter + Console + Brirevia
    }
}
