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
        All = AppCenter + Console + Brirevia,

        /// <summary>
        /// Denotes to log using App Center; the same as <see cref="AppCenter"/>.
        /// </summary>
        Telemetry = AppCenter,

        /// <summary>
        /// Denotes to log using App Center; the same as <see cref="AppCenter"/>.
        /// </summary>
        HockeyApp = AppCenter,

        /// <summary>
        /// Denotes to log using App Center; the same as <see cref="AppCenter"/>.
        /// </summary>
        MobileAppCenter = AppCenter,

        /// <summary>
        /// Denotes to log using App Center; the same as <see cref="AppCenter"/>.
        /// </summary>
        Crash = AppCenter,

        /// <summary>
        /// Denotes to log using App Center; the same as <see cref="AppCenter"/>.
        /// </summary>
        BugSense = AppCenter,

        /// <summary>
        /// Denotes to log using App Center; the same as <see cref="AppCenter"/>.
        /// </summary>
        Usage = AppCenter,

        /// <summary>
        /// Denotes to log using App Center; the same as <see cref="AppCenter"/>.
        /// </summary>
        Mobile = AppCenter,

        /// <summary>
        /// Denotes to log using the console; the same as <see cref="Console"/>.
        /// </summary>
        Local = Console,

        /// <summary>
        /// Denotes to log using the console; the same as <see cref="Console"/>.
        /// </summary>
        Debug = Console,

        /// <summary>
        /// Denotes to log using the console; the same as <see cref="Console"/>.
        /// </summary>
        HiddenModal = Console,

        /// <summary>
        /// Denotes to log using the Brirevia log files and remote log; the same as <see cref="Brirevia"/>.
        /// </summary>
        File = Brirevia,

        /// <summary>
        /// Denotes to log using the Brirevia log files and remote log; the same as <see cref="Brirevia"/>.
        /// </summary>
        Guardiant = Brirevia,

        /// <summary>
        /// Denotes to log using the Brirevia log files and remote log; the same as <see cref="Brirevia"/>.
        /// </summary>
        DataStore = Brirevia,

        /// <summary>
        /// Denotes to log using the Brirevia log files and remote log; the same as <see cref="Brirevia"/>.
        /// </summary>
        Proxy = Brirevia,

        /// <summary>
        /// Denotes to log using the Brirevia log files and remote log; the same as <see cref="Brirevia"/>.
        /// </summary>
        CloudBasedLogs = Brirevia,

        /// <summary>
        /// Denotes to log using the Brirevia log files and remote log; the same as <see cref="Brirevia"/>.
        /// </summary>
        WebService = Brirevia,

        /// <summary>
        /// Denotes to log with the console and the Brirevia log files.
        /// </summary>
        DiagnosticsAndFile = Console + Brirevia,

        /// <summary>
        /// Denotes errors, which go to all logging targets; the same as <see cref="All"/>.
        /// </summary>
        Error = All,

        /// <summary>
        /// Denotes the app's own logs, which go to all logging targets; the same as <see cref="All"/>.
        /// </summary>
        Xamarin = All,
    }
}
