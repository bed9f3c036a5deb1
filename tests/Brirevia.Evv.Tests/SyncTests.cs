using System.Reflection;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Pages;
using Brirevia.Evv.Rigging;
using Syncfusion.XForms.Buttons;

namespace Brirevia.Evv.Tests;

/// <summary>
/// The sync after login: it stores the servers' documents and shows today's appointments; a saved visit stops a refresh.
/// </summary>
public class SyncTests
{
    [Fact]
    public void SyncStoresServersDocumentsAndShowsTodaysAppointments_ASavedVisitThenStopsRefresh()
    {
        using var app = new EvvApp();
        app.LoginLive();
        app.Sync();
        app.Phone.WaitForText("Holloway, Margaret", EvvApp.Timeout);

        var store = EvvApp.Get<ILocalDataService>();
        bool Stored(string collection, string id) => store.GetAsync<object>(DataSourceType.App, collection, id).Result.Value != null;
        var appointmentID = $"APT-3002-{DateTime.Today:yyyyMMdd}";
        Assert.True(Stored("MobileAppointments", appointmentID));
        Assert.True(Stored("EvvAppointmentDetails", appointmentID));
        Assert.True(Stored("EvvValidationCriteria", "VC-1"));
        Assert.True(Stored("ClientSummaries", "CL-2001"));
        Assert.True(Stored("ClientTasks", "CL-2001"));
        Assert.True(Stored("ClientImages", "CL-2001"));
        Assert.Contains(store.GetAllAsync<MobileScheduleItem>(DataSourceType.App, "ScheduleItem").Result.Value, item => item.Title == "Training");
        Assert.True(store.GetAsync<SynchronizationDetails>(DataSourceType.System, "FullSyncDetails", "FullSyncDetails01").Result.Value.WasSuccessful);

        // A refresh from the menu is refused while a visit is saved.
        store.UpsertAsync(DataSourceType.App, "EvvVisits", new EvvVisit { AppointmentID = new CareFabricID { ID = appointmentID } }, appointmentID).Wait();
        app.Phone.Tap("MenuButton");
        app.Phone.Tap("RefreshScheduleButton");
        app.Phone.WaitForText("You already have a visit currently in progress.", EvvApp.Timeout);
        app.Phone.Tap("Ok");
        Assert.IsType<AppointmentsPage>(app.Phone.TopPage);
    }

    [Fact]
    public void CancelSyncTappedWhileTheSyncRunsSkipsTheRemainingStepsAndBringsBackTheOptions()
    {
        using var app = new EvvApp();
        app.LoginLive();
        // A tap returns once the app settles, after the whole sync; so Continue is tapped aside.
        var continued = Task.Run(() => app.Phone.Tap("ContinueButton"));
        EvvApp.Wait(() => { try { app.Phone.Tap("CancelSyncButton"); return true; } catch (ArgumentException) { return false; } }, "Cancel Sync");
        continued.Wait();
        app.Phone.WaitForText("ContinueButton", EvvApp.Timeout);
        Assert.IsType<SyncPage>(app.Phone.TopPage);
        Assert.Null(EvvApp.Get<ILocalDataService>().GetAsync<object>(DataSourceType.App, "ClientImages", "CL-2001").Result.Value);
    }

    [Fact]
    public void ContinueTappedBeforeTheOptionsAreKnownStillWarnsOfTheSavedVisit()
    {
        // The app takes a token for expired a minute early, so this one is expired at once: the sync page's session
        // check refreshes it before the saved visits are counted.
        using var app = new EvvApp(accessTokenLifetimeInSeconds: 60);
        app.LoginLive();
        var appointmentID = $"APT-3002-{DateTime.Today:yyyyMMdd}";
        EvvApp.Get<ILocalDataService>().UpsertAsync(DataSourceType.App, "EvvVisits", new EvvVisit { AppointmentID = new CareFabricID { ID = appointmentID } }, appointmentID).Wait();

        // The sync page after login, with Continue tapped as it opens.
        app.Phone.Do(() =>
        {
            var page = new SyncPage(false);
            app.Phone.TopPage.Navigation.PushAsync(page);
            ((SfButton)typeof(SyncPage).GetField("ContinueButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page)).SendClicked();
        });
        app.Phone.WaitForText("There are 1 Visit(s) saved but not submitted that will be lost.", EvvApp.Timeout);
    }
}
