/*
 * Walks a signed-in app through the pages opened from the drawer and checks what each one shows.
 * Open taps the menu and then a drawer button. Printed captures what the phone writes to the
 * console, which is how clipboard and browser actions show up. Each test owns its app and switches
 * the phone off at the end through using.
 */
using Brirevia.Essentials.Xam.Extended.Pages;
using Brirevia.Evv.Pages;

namespace Brirevia.Evv.Tests;

/// <summary>
/// The drawer's pages: pending submissions, submission history, the upcoming schedule, system details, third-party
/// licences and the privacy policy.
/// </summary>
public class InfoPageTests
{
    [Fact]
    public void PendingSubmissionsListTheQueue_AndHistoryTheSentMessages()
    {
        using var app = new EvvApp();
        app.LoginLive();
        app.Sync();
        // Goes to yesterday, where the appointment to clock in to is.
        app.Phone.Tap("PreviousDayButton");
        app.Phone.Tap("ClockInButton");
        app.Phone.WaitFor<VisitClockInPage>(EvvApp.Timeout);
        app.Phone.Tap("ActualVisitTimeButton");
        app.Phone.Type("TheTimePicker", "09:05");
        app.Phone.Tap("Select");
        // The network is still on here, so StartEvvVisit is sent straight away.
        app.Phone.Tap("StartVisitButton");
        app.Phone.WaitFor<VisitInProgressPage>(EvvApp.Timeout);
        // With the network off, the undo has to wait in the queue.
        app.Phone.Network(false);
        app.Phone.Tap("UndoVisitButton");
        app.Phone.Tap("Yes");
        app.Phone.WaitFor<AppointmentsPage>(EvvApp.Timeout);

        Open(app, "PendingSubmissionsButton");
        app.Phone.WaitFor<QueuedMessagesPage>(EvvApp.Timeout);
        // The queue holds only the undo, because the start has already been sent.
        Assert.Contains("ServicesApi : UndoEvvVisit", app.Phone.Show());
        Assert.DoesNotContain("StartEvvVisit", app.Phone.Show());
        app.Phone.Tap("BackButton");
        Open(app, "SubmissionHistoryButton");
        app.Phone.WaitFor<MessageHistoryPage>(EvvApp.Timeout);
        // History holds only the sent start, because the undo has not left the phone.
        Assert.Contains("Invoke : StartEvvVisit", app.Phone.Show());
        Assert.DoesNotContain("UndoEvvVisit", app.Phone.Show());
    }

    [Fact]
    public void UpcomingScheduleShowsTheSyncedItemsDayByDay()
    {
        using var app = new EvvApp();
        app.LoginLive();
        app.Sync();
        Open(app, "UpcomingScheduleButton");
        app.Phone.WaitFor<UpcomingSchedulePage>(EvvApp.Timeout);

        var screen = app.Phone.Show();
        // Dates appear quoted in M/d/yyyy form and counted from today, so the synced schedule
        // lines up with the current date.
        Assert.Contains($"\"{DateTime.Today.AddDays(7):M/d/yyyy}\"", screen);
        Assert.Contains("Dementia care refresher at the office.", screen);
        // Range(10, 3) checks days 10, 11 and 12 from today.
        Assert.All(Enumerable.Range(10, 3), day => Assert.Contains($"\"{DateTime.Today.AddDays(day):M/d/yyyy}\"", screen));
    }

    [Fact]
    public void SystemDetailsShowTheEnvironmentAndCopyIt_LicencesOpenTheirText_PrivacyPolicyOpensInTheBrowser()
    {
        using var app = EvvApp.SignedIn();
        // The system details are copied to the clipboard as soon as the page opens, so that output
        // is captured while opening it.
        var copied = Printed(() => Open(app, "SystemDetailsButton"));
        app.Phone.WaitFor<SystemDetailsPage>(EvvApp.Timeout);
        Assert.Contains("\"Brirevia:DEMO\"", app.Phone.Show());
        Assert.Contains("\"Caregiver :: MobileAppointments\"", app.Phone.Show());
        Assert.Contains("copied to the clipboard", copied);
        Assert.Contains("Local Data Counts", copied);
        app.Phone.Tap("BackButton");

        Open(app, "ThirdPartyButton");
        app.Phone.WaitFor<ThirdPartyLicensePage>(EvvApp.Timeout);
        Assert.Contains("\"Xamarin.Forms\"", app.Phone.Show());
        app.Phone.Tap("Newtonsoft.Json");
        app.Phone.WaitFor<FullTextPage>(EvvApp.Timeout);
        Assert.Contains("Copyright (c) 2007 James Newton-King", app.Phone.Show());
        app.Phone.Tap("BackButton");
        // The first Back leaves the full text, and the second leaves the licence list.
        app.Phone.Tap("BackButton");

        // Opening the browser is printed rather than performed, so the link is checked in the
        // captured output.
        Assert.Contains("browser opens https://www.vendor.example/Privacy-Policy", Printed(() => Open(app, "PrivacyPolicyButton")));
    }

    private static void Open(EvvApp app, string button)
    {
        app.Phone.Tap("MenuButton");
        app.Phone.Tap(button);
    }

    /// <summary>
    /// What the phone prints while <paramref name="action"/> runs (what it shows of the clipboard and the browser).
    /// </summary>
    private static string Printed(Action action)
    {
        // Console.Out is process-wide, so it is swapped only while the action runs.
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            // Restoring in finally means a failing action cannot leave the console writing into
            // this writer.
            Console.SetOut(console);
        }

        return output.ToString();
    }
}
