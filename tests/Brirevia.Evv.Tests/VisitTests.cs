/*
 * Walks a visit through its pages with phone taps and the app's time picker, checking each step
 * against the stored visit. The stored visit is read as the only EvvVisit through Visit(), and its
 * workflow step through Step(). Most checks use yesterday's 9:00 to 10:00 appointment; the
 * geocoding and clock-out grace checks use the one two days ago at 14:00. The reminder tests reset
 * a private SystemService timestamp by reflection so the past-end check runs at once. A few checks
 * call AppUtils.DistanceBetween, RemoveSeconds and the date-time picker directly.
 */
using System.Reflection;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Pages;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Services;
using Brirevia.Evv.Visuals;
using SkiaSharp;
using Xamarin.Forms;

namespace Brirevia.Evv.Tests;

/// <summary>
/// The visit workflow from the appointment list: details, clock in, the visit in progress, undo, clock out with the
/// client's signature, resuming a visit, the past-end reminder, and the time rules of clock-in and clock-out. Visits are
/// of yesterday's 9:00-10:00 appointment (or, for the address without coordinates, the one two days ago at 14:00), so
/// the rules they meet do not depend on the time of day.
/// </summary>
public class VisitTests
{
    /// <summary>
    /// Captured once for the class, so every test and helper builds the same day's dates.
    /// </summary>
    private static readonly DateTime Yesterday = DateTime.Today.AddDays(-1);

    [Fact]
    public void AppointmentsByDay_DetailsOpenTheMapAndDialer()
    {
        using var app = EvvApp.SignedIn();
        // Moving forward a day shows tomorrow's 10:00 to 11:00 slot; going back twice reaches
        // yesterday's 9:00 to 10:00, and Today shows today's 5:30 PM slot.
        app.Phone.Tap("NextDayButton");
        app.Phone.WaitForText($"\"{DateTime.Today.AddDays(1):M/d/yyyy}\"", EvvApp.Timeout);
        app.Phone.WaitForText("10:00 AM - 11:00 AM", EvvApp.Timeout);
        app.Phone.Tap("PreviousDayButton");
        app.Phone.Tap("PreviousDayButton");
        app.Phone.WaitForText("9:00 AM - 10:00 AM", EvvApp.Timeout);
        app.Phone.Tap("TodayButton");
        app.Phone.WaitForText("5:30 PM - 6:15 PM", EvvApp.Timeout);

        app.Phone.Tap("Delgado, Rosa");
        app.Phone.WaitFor<AppointmentDetailsPage>(EvvApp.Timeout);
        Assert.Contains("7 Birch Lane", app.Phone.Show());
        var opened = new StringWriter();
        var console = Console.Out;
        // Map and dialer launches appear as console lines, so the console is captured only around
        // the two taps and restored before the asserts.
        Console.SetOut(opened);
        app.Phone.Tap("MapAtAddressButton");
        app.Phone.Tap("CallCellPhoneButton");
        Console.SetOut(console);
        Assert.Contains("maps open Appointment Location at 7 Birch Lane, Springfield, IL 62704", opened.ToString());
        Assert.Contains("dialer opens 2175550301", opened.ToString());
    }

    [Fact]
    public void ClockInGeocodesTheAddressRecordsTheLocationAndSendsStartEvvVisit()
    {
        using var app = new EvvApp();
        app.LoginLive();
        app.Sync();
        // The device position is set before the visit starts, so clock-in records it.
        app.Phone.Location(39.7625, -89.6672);
        // The visit is two days ago at 2:00 PM, clocked in at 14:05; its address has no
        // coordinates yet.
        app.StartVisit(2, "2:00 PM - 3:00 PM", "14:05");

        var id = $"APT-3007-{DateTime.Today.AddDays(-2):yyyyMMdd}";
        var address = Store.GetAsync<MobileAppointment>(DataSourceType.App, "MobileAppointments", id).Result.Value.AtAddress;
        // Clock-in stored geocoded coordinates on the address as single-precision values, separate
        // from the device position kept on the clock-in.
        Assert.Equal((39.762f, -89.667f), (address.Latitude, address.Longitude));
        var clockIn = Visit().ClockInDetails;
        Assert.Equal((39.7625, -89.6672), (clockIn.DeviceRecordedGpsCoordinates.Latitude, clockIn.DeviceRecordedGpsCoordinates.Longitude));
        // The documented clock-in time is stored as a string and parsed back to local time: two
        // days ago, 14:05.
        Assert.Equal(DateTime.Today.AddDays(-2).AddHours(14).AddMinutes(5), DateTimeOffset.Parse(clockIn.UserDocumentedDate).LocalDateTime);
        EvvApp.Wait(() => EvvApp.ServerCommands().Any(c => c.Contains("\"StartEvvVisit\"") && c.Contains(id)), "StartEvvVisit at the server");
    }

    [Fact]
    public void InProgressTasksNotesAndCommentsAreSavedOnTheVisit()
    {
        using var app = EvvApp.SignedIn();
        app.StartVisit();
        app.Phone.Tap("TasksTabItemGrid");
        // Dressing is tapped once and ends up performed; Bathing is tapped twice and ends up not
        // performed.
        app.Phone.Tap("Dressing");
        app.Phone.Tap("Bathing");
        app.Phone.Tap("Bathing");
        // Tapping a task's note text opens the notes page for that task.
        app.Phone.Tap("Help with buttons and shoes.");
        app.Phone.WaitFor<VisitTaskNotesPage>(EvvApp.Timeout);
        app.Phone.Tap("BackButton");
        app.Phone.Tap("EditCommentsButton");
        app.Phone.WaitFor<VisitTaskCommentsPage>(EvvApp.Timeout);
        app.Phone.Type("CommentEditor", "Needed help with the left shoe");
        app.Phone.Tap("BackButton");
        app.Phone.Tap("CommentTabItemGrid");
        app.Phone.Type("VisitCommentsEditor", "Client in good spirits");

        // Polled until the typed comment reaches the stored visit; the task fields are read only
        // after that.
        EvvApp.Wait(() => Visit().Comments == "Client in good spirits", "the visit's comments saved");
        var visit = Visit();
        var dressing = visit.Tasks.Single(t => t.TaskCode.Code == "DRESS");
        Assert.True(dressing.WasPerformed);
        Assert.Equal("Needed help with the left shoe", dressing.Comments);
        Assert.False(visit.Tasks.Single(t => t.TaskCode.Code == "BATH").WasPerformed);
    }

    [Fact]
    public void UndoDeletesTheVisitSendsUndoEvvVisitAndReturnsToAppointments()
    {
        using var app = new EvvApp();
        app.LoginLive();
        app.Sync();
        app.StartVisit();
        app.Phone.Tap("UndoVisitButton");
        app.Phone.Tap("Yes");

        app.Phone.WaitFor<AppointmentsPage>(EvvApp.Timeout);
        // The undo deletes the local visit and sends UndoEvvVisit for yesterday's APT-3001
        // appointment.
        Assert.Empty(Store.GetAllAsync<EvvVisit>(DataSourceType.App, "EvvVisits").Result.Value);
        EvvApp.Wait(() => EvvApp.ServerCommands().Any(c => c.Contains("\"UndoEvvVisit\"") && c.Contains($"APT-3001-{Yesterday:yyyyMMdd}")), "UndoEvvVisit at the server");
    }

    [Fact]
    public void ClockOutWithTheClientsSignatureReachesValidation()
    {
        using var app = EvvApp.SignedIn();
        app.StartVisit();
        app.Phone.Tap("ClockOutButton");
        app.Phone.WaitFor<VisitClockOutPage>(EvvApp.Timeout);
        app.Pick("ActualVisitEndTimeButton", "10:00");
        app.Phone.Tap("SignatureCaptureButton");
        app.Phone.WaitFor<SignatureCapturePage>(EvvApp.Timeout);
        // The stroke is drawn across the pad 60 units down, well below row 30 that is checked
        // afterward.
        app.Phone.Draw("SignatureView", new[] { new Point(0, 60), new Point(300, 60) });
        app.Phone.Tap("AcceptButton");
        // Polled, because the signature is stored on the visit after Accept; Complete is tapped
        // only then.
        EvvApp.Wait(() => Visit().ClientSignatureBase64String != null, "the signature saved on the visit");
        app.Phone.Tap("CompleteButton");
        app.Phone.WaitForText("Visit Summary", EvvApp.Timeout);
        app.Phone.Tap("Confirm");

        app.Phone.WaitFor<VisitValidationPage>(EvvApp.Timeout);
        var visit = Visit();
        Assert.Equal("Validate", Step());
        // The documented clock-out time becomes yesterday at 10:00 local.
        Assert.Equal(Yesterday.AddHours(10), DateTimeOffset.Parse(visit.ClockOutDetails.UserDocumentedDate).LocalDateTime);
        // The stroke runs along the bottom of the pad; the stamped date and time fill the rows above it.
        using var signature = SKBitmap.Decode(Convert.FromBase64String(visit.ClientSignatureBase64String));
        // The colour (225, 225, 225) is taken as the pad's background. A single different pixel in
        // row 30 passes the check.
        Assert.Contains(Enumerable.Range(0, signature.Width), x => signature.GetPixel(x, 30) != new SKColor(225, 225, 225));
    }

    [Fact]
    public void ResumedVisitOpensAtItsWorkFlowStep()
    {
        using var app = EvvApp.SignedIn();
        app.StartVisit();
        app.Phone.Tap("BackButton");
        app.Phone.Tap("ClockInButton");
        // Reopening the appointment resumes the stored visit at its in-progress page, not at
        // clock-in.
        app.Phone.WaitFor<VisitInProgressPage>(EvvApp.Timeout);

        app.Phone.Tap("ClockOutButton");
        app.Phone.WaitFor<VisitClockOutPage>(EvvApp.Timeout);
        Assert.Equal("ClockOut", Step());
        app.Phone.Tap("BackButton");
        // Two steps back leave the clock-out page and then the in-progress page. Reopening now
        // lands on clock-out, the step stored on the visit.
        app.Phone.Tap("BackButton");
        app.Phone.Tap("ClockInButton");
        app.Phone.WaitFor<VisitClockOutPage>(EvvApp.Timeout);

        app.Pick("ActualVisitEndTimeButton", "10:00");
        app.Phone.Tap("CompleteButton");
        app.Phone.Tap("Confirm");
        app.Phone.WaitFor<VisitValidationPage>(EvvApp.Timeout);
        app.Phone.Tap("BackButton");
        app.Phone.Tap("ClockInButton");
        // After confirming, the stored step is validation, so reopening the visit goes straight
        // there.
        app.Phone.WaitFor<VisitValidationPage>(EvvApp.Timeout);
    }

    [Fact]
    public void PastEndReminderShowsTheBannerWhichLeadsBackToTheVisit()
    {
        using var app = EvvApp.SignedIn();
        app.StartVisit();
        app.Phone.Tap("BackButton");
        var reminded = false;
        // Subscribing with the test as the key lets it be removed again once the message is seen.
        MessagingCenter.Subscribe<object>(this, "DisplayClockOutVisual", _ => reminded = true);

        // The check is due now rather than within its 30 seconds.
        typeof(SystemService).GetField("evvVisitEndTimeLastCheckedDateTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(EvvApp.Get<SystemService>(), DateTime.MinValue);
        // Polled until the reminder message is sent; the subscription is then dropped so it
        // outlives nothing.
        EvvApp.Wait(() => reminded, "DisplayClockOutVisual");
        MessagingCenter.Unsubscribe<object>(this, "DisplayClockOutVisual");
        app.Phone.WaitForText("Your visit is past its scheduled end time.", EvvApp.Timeout);

        app.Phone.Tap("PastEndDateNotificationGrid");
        app.Phone.WaitFor<VisitInProgressPage>(EvvApp.Timeout);
        Assert.Contains("Clock out so the next session can be started.", app.Phone.Show());

        // After a sub-page the visit page still takes the reminder.
        app.Phone.Tap("TasksTabItemGrid");
        app.Phone.Tap("Help with buttons and shoes.");
        app.Phone.Tap("BackButton");
        var page = app.Phone.WaitFor<VisitInProgressPage>(EvvApp.Timeout);
        // The banner is hidden by hand, so it can only come back through a fresh reminder on the
        // visit page.
        app.Phone.Do(() => page.FindByName<Grid>("PastEndDateNotificationGrid").IsVisible = false);
        // The check is forced again, and the banner must reappear on the page reached after the
        // sub-page.
        typeof(SystemService).GetField("evvVisitEndTimeLastCheckedDateTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(EvvApp.Get<SystemService>(), DateTime.MinValue);
        app.Phone.WaitForText("Clock out so the next session can be started.", EvvApp.Timeout);
    }

    [Fact]
    public void ClockInIsRefusedForALaterDayAndBeyondTheAllowedHours()
    {
        using var app = EvvApp.SignedIn();
        app.Phone.Tap("NextDayButton");
        app.Phone.Tap("ClockInButton");
        // Tomorrow's appointment is refused by the rule that the clock-in day must match the
        // scheduled start day.
        app.Phone.WaitForText("Actual date cannot be a date greater than the scheduled start date.", EvvApp.Timeout);
        app.Phone.Tap("Ok");

        // Without the day rule, tomorrow's 10:00 start is still more than the allowed 8 hours ahead.
        EvvApp.Get<IAppSettings>().PersistedSettings.CurrentEvvConfiguration.IsClockInDayMustMatchScheduledStartDayEnforced = false;
        app.Phone.Tap("ClockInButton");
        app.Phone.WaitForText("Not allowed to start this visit because it is more than 8 hour(s) into the future.", EvvApp.Timeout);
        app.Phone.Tap("Ok");
        // Both refusals leave the user on the appointment list.
        Assert.IsType<AppointmentsPage>(app.Phone.TopPage);
    }

    [Fact]
    public void ClockInWithoutAStoredConfigurationOpensTheClockInPage()
    {
        using var app = EvvApp.SignedIn();
        // Clearing the configuration removes every clock-in rule, so clocking in to yesterday's
        // appointment goes straight to the clock-in page.
        EvvApp.Get<IAppSettings>().PersistedSettings.CurrentEvvConfiguration = null;
        app.Phone.Tap("PreviousDayButton");
        app.Phone.WaitForText("9:00 AM - 10:00 AM", EvvApp.Timeout);
        app.Phone.Tap("ClockInButton");
        app.Phone.WaitFor<VisitClockInPage>(EvvApp.Timeout);
    }

    [Fact]
    public void ClockInTimeIsRefusedOnAnotherDayAndInsideASubmittedVisit()
    {
        using var app = EvvApp.SignedIn();
        // Another appointment's visit, submitted for yesterday 8:00-9:00.
        var submitted = new VisitSubmissionDetails { AppointmentID = "APT-2999", MessageID = Guid.NewGuid(), VisitStartDate = Yesterday.AddHours(8), VisitEndDate = Yesterday.AddHours(9) };
        Store.UpsertAsync(DataSourceType.Messages, "Messages.Details", submitted, submitted.MessageID.ToString()).Wait();
        app.Phone.Tap("PreviousDayButton");
        app.Phone.WaitForText("9:00 AM - 10:00 AM", EvvApp.Timeout);
        app.Phone.Tap("ClockInButton");
        app.Phone.WaitFor<VisitClockInPage>(EvvApp.Timeout);

        // Picking midnight today for yesterday's appointment breaks the day-match rule.
        app.Pick("ActualVisitTimeButton", "00:00", DateTime.Today);
        app.Phone.WaitForText("Actual day must match the scheduled start day.", EvvApp.Timeout);
        app.Phone.Tap("Ok");
        // 8:30 yesterday falls inside the submitted 8:00 to 9:00 visit.
        app.Pick("ActualVisitTimeButton", "08:30");
        app.Phone.WaitForText("occurs within the duration of a submitted session", EvvApp.Timeout);
        app.Phone.Tap("Ok");
        // After the refusal the Start button stays disabled.
        Assert.Contains("StartVisitButton: \"Start\" (disabled)", app.Phone.Show());

        app.Pick("ActualVisitTimeButton", "09:05");
        // The newline right after "Start" matches only a button line without the (disabled)
        // suffix, so 9:05 enables Start.
        app.Phone.WaitForText("StartVisitButton: \"Start\"\n", EvvApp.Timeout);
    }

    [Fact]
    public void ClockOutIsRefusedBeforeTheStartAndUnderTheMinimumDuration()
    {
        using var app = EvvApp.SignedIn();
        app.StartVisit();
        app.Phone.Tap("ClockOutButton");
        app.Phone.WaitFor<VisitClockOutPage>(EvvApp.Timeout);

        // An end time of 9:00 is refused as being before the visit's start.
        app.Pick("ActualVisitEndTimeButton", "09:00");
        app.Phone.WaitForText("End time cannot be before the start time.", EvvApp.Timeout);
        app.Phone.Tap("Ok");
        // 9:05 passes the start check but leaves less than the one-minute minimum, which Complete
        // refuses.
        app.Pick("ActualVisitEndTimeButton", "09:05");
        app.Phone.Tap("CompleteButton");
        app.Phone.WaitForText("The minimum required visit length is 1 minute.", EvvApp.Timeout);
        app.Phone.Tap("Ok");
        // A refused completion leaves the stored step at ClockOut.
        Assert.Equal("ClockOut", Step());
    }

    [Fact]
    public void AtTheClientsOwnCoordinatesTheDistanceRuleIsMet()
    {
        // Rounding can put the cosine of a zero angle above 1; the distance is still none.
        Assert.Equal(0, AppUtils.DistanceBetween(39.724, -89.7, 39.724, -89.7));
        using var app = EvvApp.SignedIn();
        // The address's coordinates exactly as the app keeps them (single precision).
        app.Phone.Location(39.799f, -89.644f);
        app.ReachValidation();
        // Recorded at the address's own coordinates, the distance is reported as 0 feet with no
        // failure message.
        Assert.Contains("Distance Rule: Recorded = 0 feet", app.Phone.Show());
        Assert.DoesNotContain("Unable to determine distance.", app.Phone.Show());
    }

    [Fact]
    public void PickerOpenedAtAnotherOffsetKeepsThePartNotPicked()
    {
        using var app = new EvvApp();
        app.WaitForLogin();
        // 1:00 on the 5th at +05:00, an offset other than the phone's: 20:00 on the 4th on a phone on UTC.
        var start = new DateTimeOffset(2026, 1, 5, 1, 0, 0, TimeSpan.FromHours(5));
        var picked = app.Phone.OnMainThread(() => NorrovioDateTimePicker.ShowAsync(start, "Actual Clock In"));
        app.Phone.Type("TheDatePicker", "01/07/2026");
        app.Phone.Tap("Select");
        // Picking only the date keeps the start's local time of day, though the start was given at
        // another offset.
        Assert.Equal(new DateTime(2026, 1, 7).Add(start.LocalDateTime.TimeOfDay), picked.Result.Value.LocalDateTime);

        picked = app.Phone.OnMainThread(() => NorrovioDateTimePicker.ShowAsync(start, "Actual Clock In"));
        app.Phone.Type("TheTimePicker", "21:00");
        app.Phone.Tap("Select");
        // Picking only the time keeps the start's local date.
        Assert.Equal(start.LocalDateTime.Date.AddHours(21), picked.Result.Value.LocalDateTime);
    }

    [Fact]
    public void RemoveSecondsKeepsTheOffset()
    {
        var time = new DateTimeOffset(2026, 1, 5, 9, 30, 45, TimeSpan.FromHours(-6));
        // Only the seconds are dropped: 9:30:45 at -06:00 becomes 9:30:00 at the same offset.
        Assert.Equal(new DateTimeOffset(2026, 1, 5, 9, 30, 0, TimeSpan.FromHours(-6)), time.RemoveSeconds());
    }

    [Fact]
    public void ClockOutIsRefusedTwoDaysAfterTheScheduledEndDayInsideTheGracePeriod()
    {
        using var app = new EvvApp();
        app.LoginLive();
        app.Sync();
        app.StartVisit(2, "2:00 PM - 3:00 PM", "14:05");
        // Ten hours of grace take in the scheduled end at 3:00 PM.
        EvvApp.Get<IAppSettings>().PersistedSettings.CurrentEvvConfiguration.ClockOutPastMidnightGracePeriodInMinutes = 600;
        app.Phone.Tap("ClockOutButton");
        app.Phone.WaitFor<VisitClockOutPage>(EvvApp.Timeout);

        // Midnight today is two days after the scheduled end day. Even with the grace period, that
        // breaks the end-day rule.
        app.Pick("ActualVisitEndTimeButton", "00:00", DateTime.Today);
        app.Phone.WaitForText("Actual day must match the scheduled end day.", EvvApp.Timeout);
    }

    private static ILocalDataService Store => EvvApp.Get<ILocalDataService>();

    /// <summary>
    /// Single expects exactly one stored visit and throws if there is none or more than one.
    /// </summary>
    private static EvvVisit Visit() => Store.GetAllAsync<EvvVisit>(DataSourceType.App, "EvvVisits").Result.Value.Single();

    /// <summary>
    /// The workflow step is stored as the WorkFlowStep extended attribute on the visit.
    /// </summary>
    private static string Step() => Visit().ExtendedAttributes.Single(a => a.ID == "WorkFlowStep").Value;
}
