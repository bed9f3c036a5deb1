/*
 * Checks how AppLogger routes entries. A test subclass records what would reach the Brirevia log.
 * Console output is captured by swapping Console.Out. The App Center log is read back from
 * appcenter.log under the local application data folder. Each test turns loggers on through a
 * settings object. It also uses a GUID-suffixed name or message, so text left in the shared log
 * file by earlier runs cannot match.
 */
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Extended.Interfaces;
using Brirevia.Essentials.Xam.Extended.Rigging;

namespace Brirevia.Extended.Tests;

public class AppLoggerTests
{
    private class Settings : IAppSettings
    {
        public AppMode AppMode { get; set; }
        public bool UseAppCenterLogger { get; set; }
        public bool UseConsoleLogger { get; set; }
        public bool UseBrireviaLogger { get; set; }
    }

    /// <summary>
    /// An app's logger, as the app derives it: it keeps what reaches the Brirevia log.
    /// </summary>
    private class Logger : AppLogger
    {
        public Logger(IAppSettings appSettings) : base(appSettings) { }

        public List<AppLogEntry> Sent { get; } = new List<AppLogEntry>();

        /// <summary>
        /// Keeps each entry the base class hands to the Brirevia sink, so tests can compare it with
        /// AppLog or check that nothing arrived.
        /// </summary>
        protected override void LogToBrirevia(AppLogEntry appLogEntry) => Sent.Add(appLogEntry);
    }

    private static string AppCenterLog()
    {
        var path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "appcenter.log");
        // Returns an empty string when no App Center entry has been written yet, so the
        // DoesNotContain check still passes on a fresh machine.
        return File.Exists(path) ? File.ReadAllText(path) : "";
    }

    [Fact]
    public void AnEntryReachesOnlyTheTargetsItsFlagsName_WithEachTargetsParameters()
    {
        var logger = new Logger(new Settings { UseAppCenterLogger = true, UseConsoleLogger = true, UseBrireviaLogger = true });
        var name = "VisitStarted" + Guid.NewGuid().ToString("N");
        var console = new StringWriter();
        var original = Console.Out;
        // Console.Out is process-wide, and restoring it in finally keeps a throwing Log call from
        // leaving later output redirected.
        Console.SetOut(console);
        try
        {
            // The entry targets Console and Brirevia but not App Center, though all three loggers
            // are on. Each parameter carries its own target, so "Shown" (Console) should print and
            // "Kept" (App Center only) should not.
            logger.Log(name, "Successful", logTarget: LogTarget.Console | LogTarget.Brirevia,
                logParameters: new[] { new LogParameter("Shown", "1", LogTarget.Console), new LogParameter("Kept", "2", LogTarget.AppCenter) });
        }
        finally
        {
            Console.SetOut(original);
        }

        Assert.Contains($"[{name}] Successful", console.ToString());
        Assert.Contains("Shown: 1", console.ToString());
        Assert.DoesNotContain("Kept", console.ToString());
        Assert.DoesNotContain(name, AppCenterLog());
        // The single entry sent to Brirevia must be the very object last added to AppLog, not an
        // equal copy.
        Assert.Same(Assert.Single(logger.Sent), logger.AppLog.LogEntries.Last());
    }

    [Fact]
    public void AnExceptionGoesToAppCenterWithTheDeviceInfo_AndASwitchedOffLoggerGetsNothing()
    {
        var logger = new Logger(new Settings { UseAppCenterLogger = true });
        var exception = new InvalidOperationException("Sync failed " + Guid.NewGuid());

        // Only App Center is turned on, so the Brirevia subclass must record nothing even though
        // it would keep any entry it is given.
        logger.Log(exception, appAndDeviceInfoLogTarget: LogTarget.AppCenter);

        // Single fails if the GUID message appears on no line or on more than one.
        var line = AppCenterLog().Split('\n').Single(l => l.Contains(exception.Message));
        Assert.Contains("\tError\t", line);
        Assert.Contains("DeviceModel=PhoneHost", line);
        Assert.Empty(logger.Sent);
    }
}
