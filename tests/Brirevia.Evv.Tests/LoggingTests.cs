/*
 * Checks that one signed-in app run writes the same activity to three places: a sync page entry on
 * the console, an event line in appcenter.log in the app's data folder, and a Startup entry in
 * guardiant.log in the servers' state folder.
 */
namespace Brirevia.Evv.Tests;

/// <summary>
/// The app's log: entries reach the console, App Center and Guardiant.
/// </summary>
public class LoggingTests
{
    [Fact]
    public void LogEntriesReachConsoleAppCenterAndGuardiant()
    {
        var console = Console.Out;
        var output = new StringWriter();
        // Console output is swapped for a writer before the app starts, so its startup entries are
        // caught; the finally block puts the real console back for later tests.
        Console.SetOut(output);
        try
        {
            using var app = EvvApp.SignedIn();

            Assert.Contains("[ViewSyncPage] Successful", output.ToString());
            Assert.Contains("\tEvent\tViewSyncPage", File.ReadAllText(Path.Combine(app.DataFolder, "appcenter.log")));
            var guardiant = Path.Combine(EvvApp.ServersState, "guardiant.log");
            // Polled, since the file may not exist yet, or may lack the entry, when the earlier
            // checks run.
            EvvApp.Wait(() => File.Exists(guardiant) && File.ReadAllText(guardiant).Contains("\"Startup\""), "Startup at Guardiant");
        }
        finally
        {
            Console.SetOut(console);
        }
    }
}
