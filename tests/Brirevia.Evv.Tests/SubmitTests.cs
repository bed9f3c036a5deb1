/*
 * Takes a visit to the validation page, answers its exceptions through GiveReason, and checks both
 * the Submit button and the results of submitting. Results are read from the App store (visits,
 * appointments, criteria) and from the Messages store, where messages move from Messages.Queued to
 * Messages.Submitted and keep per-message details in Messages.Details keyed by message ID.
 * GiveReason taps an exception card, picks codes, types a fixed comment and saves, returning to
 * the validation page before the next card. SubmitEnabled reads the button's state from the
 * phone's Show() text. The batch test reads a private flag on SystemService by reflection to learn
 * when sending has stopped.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Pages;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Services;

namespace Brirevia.Evv.Tests;

/// <summary>
/// Validating a visit (a reason for every exception), submitting it, and sending the queued messages to the steward
/// service. The visit is yesterday's 9:00-10:00 appointment, clocked in at 9:20 and out at 10:00 at the client's address,
/// so its exceptions do not depend on the time of day: both time rules, late, no signature, and every task.
/// </summary>
public class SubmitTests
{
    /// <summary>
    /// These texts are the exception cards' labels, tapped to open each card.
    /// </summary>
    private const string Late = "Please provide a reason and action. This appointment was recorded as late.";
    private const string NoSignature = "Please provide a reason. Patient Signature was not obtained. You must provide a reason.";
    private static readonly DateTime Yesterday = DateTime.Today.AddDays(-1);
    /// <summary>
    /// The appointment ID is APT-3001 followed by yesterday's date as yyyyMMdd, matching the visit
    /// that ReachValidation clocks.
    /// </summary>
    private static readonly string AppointmentID = $"APT-3001-{Yesterday:yyyyMMdd}";

    [Fact]
    public void ReasonsAreKeptOnTheVisit_WhichSubmitQueuesAsDocumentEvvVisits()
    {
        using var app = EvvApp.SignedIn();
        app.ReachValidation();
        GiveEveryReason(app);
        app.Phone.Tap("SubmitVisitButton");

        // Demo mode sends nothing: the visit stays queued.
        app.Phone.WaitForText("Your visit has been collected but not transmitted.", EvvApp.Timeout);
        app.Phone.Tap("Ok");
        app.Phone.WaitFor<AppointmentsPage>(EvvApp.Timeout);
        // Submitting removes the visit from EvvVisits. Its content then lives only in the queued
        // DocumentEvvVisits message's JSON.
        Assert.Empty(Store.GetAllAsync<EvvVisit>(DataSourceType.App, "EvvVisits").Result.Value);
        var message = Queued().Single(m => m.MessageName == "DocumentEvvVisits");
        var visit = EvvApp.Get<ISerializer>().ToObjectFromJson<DocumentEvvVisitsInputPayload>(message.Json).IncomingEvvVisits.Single();
        Assert.StartsWith("APT-3001", visit.AppointmentID.ID);
        // Each picked label is checked by its code: Time corrected gives TIME, Traffic and Office
        // notified give TRAFFIC and NOTIFIED, and Client refused gives REFUSED.
        Assert.Equal(("TIME", "TIME"), (visit.ClockInDetails.TimeExceptionReasonCode.Code, visit.ClockOutDetails.TimeExceptionReasonCode.Code));
        Assert.Equal(("TRAFFIC", "NOTIFIED"), (visit.LateVisitReasonCode.Code, visit.LateVisitActionCode.Code));
        // The signature comment is the text GiveReason types into every card.
        Assert.Equal(("NOSIG", "Client was asleep"), (visit.SignatureNotObtainedExceptionReasonCode.Code, visit.SignatureNotObtainedExceptionComments));
        Assert.All(visit.Tasks, t => Assert.Equal("REFUSED", t.NotPerformedExceptionReasonCode.Code));
        var details = Store.GetAsync<VisitSubmissionDetails>(DataSourceType.Messages, "Messages.Details", message.MessageID.ToString()).Result.Value;
        // The details record holds the visit's clock-out time, yesterday at 10:00 local.
        Assert.Equal((visit.AppointmentID.ID, Yesterday.AddHours(10)), (details.AppointmentID, details.VisitEndDate.Value.LocalDateTime));
        // The submitted appointment's status code becomes DOCUMENTED.
        Assert.Equal("DOCUMENTED", Store.GetAsync<MobileAppointment>(DataSourceType.App, "MobileAppointments", visit.AppointmentID.ID).Result.Value.StatusCode.Code);
    }

    [Fact]
    public void VisitSubmittedOfflineIsSentWhenTheNetworkReturns_AndTheScheduleShowsItTransmitted()
    {
        using var app = new EvvApp();
        app.LoginLive();
        app.Sync();
        app.ReachValidation();
        GiveEveryReason(app);
        // The network goes off just before the tap, so the message is queued and not sent.
        app.Phone.Network(false);
        app.Phone.Tap("SubmitVisitButton");
        app.Phone.WaitForText("Your visit has been collected but not transmitted due to no internet connectivity.", EvvApp.Timeout);
        app.Phone.Tap("Ok");
        app.Phone.WaitFor<AppointmentsPage>(EvvApp.Timeout);
        Assert.Contains(Submitted, app.Phone.Show());

        app.Phone.Network(true);
        // Polled until the server has received DocumentEvvVisits for this appointment carrying the
        // picked TRAFFIC code.
        EvvApp.Wait(() => EvvApp.ServerCommands().Any(c => c.Contains("\"DocumentEvvVisits\"") && c.Contains(AppointmentID) && c.Contains("TRAFFIC")), "DocumentEvvVisits at the server");
        app.Phone.WaitForText(Transmitted, EvvApp.Timeout);
        Assert.Empty(Queued());
        // Once sent, the message leaves the queue for Messages.Submitted with a Successful status,
        // and its details gain a transmitted date.
        var sent = Store.GetAllAsync<CareFabricMessage>(DataSourceType.Messages, "Messages.Submitted").Result.Value.Single(m => m.MessageName == "DocumentEvvVisits");
        Assert.Equal(ExecutionStatus.Successful, sent.LastTransmittedStatus);
        Assert.NotNull(Store.GetAsync<VisitSubmissionDetails>(DataSourceType.Messages, "Messages.Details", sent.MessageID.ToString()).Result.Value.TransmittedDate);
    }

    [Fact]
    public void SubmitStaysDisabledUntilEveryEnforcedExceptionHasAReason()
    {
        using var app = EvvApp.SignedIn();
        app.ReachValidation();
        GiveReason(app, "Time Rule: Documented = 9:20 AM", "Time corrected");
        GiveReason(app, "Time Rule: Documented = 10:00 AM", "Time corrected");
        GiveReason(app, NoSignature, "Client unable to sign");
        foreach (var task in Tasks())
            GiveReason(app, task, "Client refused");
        // Every card but the late one has a reason, and Submit is still disabled.
        Assert.False(SubmitEnabled(app));

        // A late visit needs an action as well as a reason; cancelling keeps what was there.
        GiveReason(app, Late, "Traffic");
        // A reason alone does not satisfy the late card.
        Assert.False(SubmitEnabled(app));
        app.Phone.Tap(Late);
        app.Phone.Tap("Office notified");
        app.Phone.Tap("Cancel");
        app.Phone.WaitFor<VisitValidationPage>(EvvApp.Timeout);
        // The action picked before Cancel was discarded, so Submit stays disabled.
        Assert.False(SubmitEnabled(app));
        GiveReason(app, Late, "Traffic", "Office notified");
        Assert.True(SubmitEnabled(app));
    }

    [Fact]
    public void CriteriaWithoutATaskRuleLeaveSubmitToTheOtherExceptions()
    {
        using var app = EvvApp.SignedIn();
        var criteria = Store.GetAsync<EvvValidationCriteria>(DataSourceType.App, "EvvValidationCriteria", "VC-1").Result.Value;
        // The stored criteria lose their task rule before the validation page reads them, so the
        // tasks raise no exceptions to answer.
        criteria.TaskRule = null;
        Store.UpsertAsync(DataSourceType.App, "EvvValidationCriteria", criteria, "VC-1").Wait();
        app.ReachValidation();
        GiveReason(app, "Time Rule: Documented = 9:20 AM", "Time corrected");
        GiveReason(app, "Time Rule: Documented = 10:00 AM", "Time corrected");
        GiveReason(app, Late, "Traffic", "Office notified");
        GiveReason(app, NoSignature, "Client unable to sign");
        Assert.True(SubmitEnabled(app));
        // Without a task rule, the validation page must not crash while building its exceptions.
        Assert.Empty(app.Phone.Crashes);
    }

    [Fact]
    public void RejectedMessageStopsTheBatch_SoLaterMessagesWaitBehindIt()
    {
        using var app = new EvvApp();
        app.LoginLive();
        app.Sync();
        app.Phone.Network(false);
        // The network is off while the three undos are queued, so none goes out early; the middle
        // one, APT-0000, is the one expected to be rejected.
        var undos = new[] { AppointmentID, "APT-0000", $"APT-3002-{DateTime.Today:yyyyMMdd}" }.Select(Undo).ToList();
        app.Phone.Network(true);

        var busy = typeof(SystemService).GetField("isCareFabricSubmissionBusy", BindingFlags.Instance | BindingFlags.NonPublic);
        // The batch has ended once some queued message shows a transmission attempt and the
        // private busy flag is back to false.
        EvvApp.Wait(() => Queued().Any(m => m.LastTransmittedDateTime != null) && !(bool)busy.GetValue(EvvApp.Get<SystemService>()), "the batch to end");
        // Only the first undo was accepted and moved to Messages.Submitted.
        Assert.Equal(undos[0].MessageID, Store.GetAllAsync<CareFabricMessage>(DataSourceType.Messages, "Messages.Submitted").Result.Value.Single().MessageID);
        var queued = Queued().OrderBy(m => m.CreatedDateTime).ToList();
        // Ordered by creation, the rejected message comes first and the third was never attempted,
        // nor did it reach the server.
        Assert.Equal(ExecutionStatus.MessageRejected, queued[0].LastTransmittedStatus);
        Assert.Null(queued[1].LastTransmittedDateTime);
        Assert.DoesNotContain(EvvApp.ServerCommands(), c => c.Contains("APT-3002"));
    }

    private static ILocalDataService Store => EvvApp.Get<ILocalDataService>();

    /// <summary>
    /// Strings matched in the Show() output: this one after an offline submit, Transmitted once the
    /// message has been sent.
    /// </summary>
    private static string Submitted => "\U000F1238";

    private static string Transmitted => "\U000F0E1E";

    private static void GiveEveryReason(EvvApp app)
    {
        GiveReason(app, "Time Rule: Documented = 9:20 AM", "Time corrected");
        GiveReason(app, "Time Rule: Documented = 10:00 AM", "Time corrected");
        GiveReason(app, Late, "Traffic", "Office notified");
        GiveReason(app, NoSignature, "Client unable to sign");
        foreach (var task in Tasks())
            GiveReason(app, task, "Client refused");
    }

    /// <summary>
    /// The visit's tasks, none of them performed.
    /// </summary>
    private static IEnumerable<string> Tasks() =>
        Store.GetAllAsync<EvvVisit>(DataSourceType.App, "EvvVisits").Result.Value.Single().Tasks.Select(t => t.TaskCode.DisplayName);

    /// <summary>
    /// Taps the exception's card, picks the reason (and action) unless it is the only one, writes a comment and saves.
    /// </summary>
    private static void GiveReason(EvvApp app, string card, string reason, string action = null)
    {
        app.Phone.Tap(card);
        // Each step waits for the page it expects, so the next tap does not land on the previous
        // page.
        app.Phone.WaitFor<VisitTaskExceptionReasonPage>(EvvApp.Timeout);
        // A null action is dropped, and a code that Show() already renders as a Label with that
        // text is not tapped.
        foreach (var code in new[] { reason, action }.Where(c => c != null && !app.Phone.Show().Contains($"Label: \"{c}\"")))
            app.Phone.Tap(code);
        app.Phone.Type("CommentsEditor", "Client was asleep");
        app.Phone.Tap("Save");
        // Saving returns to the validation page, which lets the caller tap the next card right
        // away.
        app.Phone.WaitFor<VisitValidationPage>(EvvApp.Timeout);
    }

    /// <summary>
    /// Multiline lets $ match at a line end, so the match fails while the line carries a trailing
    /// (disabled).
    /// </summary>
    private static bool SubmitEnabled(EvvApp app) => Regex.IsMatch(app.Phone.Show(), "SubmitVisitButton: \"Submit\"$", RegexOptions.Multiline);

    /// <summary>
    /// Queues an UndoEvvVisit of <paramref name="appointmentID"/> as the in-progress page queues one.
    /// </summary>
    private static CareFabricMessage Undo(string appointmentID)
    {
        // The payload carries only the appointment ID, in the same JSON form as the app's own
        // queued messages.
        var payload = new UndoEvvVisitInputPayload { EvvVisit = new EvvVisit { AppointmentID = new CareFabricID(appointmentID) } };
        var message = new CareFabricMessage { CreatedDateTime = DateTimeOffset.Now, MessageID = Guid.NewGuid(), MessageType = Essentials.CareFabric.Sdk.Enumerations.MessageType.ServicesApi, MessageName = "UndoEvvVisit", Json = EvvApp.Get<ISerializer>().ToJsonString(payload) };
        Store.UpsertAsync(DataSourceType.Messages, "Messages.Queued", message, message.MessageID.ToString()).Wait();
        // The short pause gives each queued message a distinct CreatedDateTime, so ordering by it
        // follows the order of queueing.
        Thread.Sleep(10);
        return message;
    }

    private static List<CareFabricMessage> Queued() => Store.GetAllAsync<CareFabricMessage>(DataSourceType.Messages, "Messages.Queued").Result.Value;
}
