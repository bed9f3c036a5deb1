using System.Reflection;
using Brirevia.Essentials.CouchbaseLite.Rigging;
using Brirevia.Essentials.Xam.OAuth.Interfaces;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Pages;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Services;

namespace Brirevia.Evv.Tests;

/// <summary>
/// The signed-in app's lifecycle: logging out by hand, after idling, after a long sleep; sleep and resume.
/// </summary>
public class LifecycleTests
{
    [Fact]
    public void DrawerLogoutAsksThenReturnsToLogin()
    {
        using var app = EvvApp.SignedIn();
        app.Phone.Tap("MenuButton");
        app.Phone.Tap("LogoutButton");
        app.Phone.Tap("No");
        Assert.IsType<AppointmentsPage>(app.Phone.TopPage);

        app.Phone.Tap("MenuButton");
        app.Phone.Tap("LogoutButton");
        app.Phone.Tap("Yes");
        app.WaitForLogin();
        Assert.False(EvvApp.Get<IAppSettings>().IsLoggedIn);
    }

    [Fact]
    public void IdleForTheConfiguredMinutesLogsOut_ATouchRestartsTheClock()
    {
        using var app = EvvApp.SignedIn();
        var minutes = EvvApp.Get<IAppSettings>().PersistedSettings.CurrentEvvConfiguration.AutoLogoutInMinutes;

        // The last touch five seconds short of the limit: a touch now restarts the idle clock.
        LastTouch(DateTime.Now.AddMinutes(-minutes).AddSeconds(5));
        app.Phone.Tap("NextDayButton");
        Thread.Sleep(6000);
        Assert.IsType<AppointmentsPage>(app.Phone.TopPage);

        LastTouch(DateTime.Now.AddMinutes(-minutes));
        app.WaitForLogin();
    }

    [Theory]
    [InlineData(-5, true)]
    [InlineData(5, false)]
    public void ResumeAfterMoreThanTheConfiguredMinutesLogsOut(int secondsShortOfTheLimit, bool timesOut)
    {
        using var app = EvvApp.SignedIn();
        var settings = EvvApp.Get<IAppSettings>();
        app.Phone.Sleep();

        // The sleep time as OnSleep keeps it; a few seconds short of the limit is the limit itself once resume has run.
        settings.PersistedSettings.AppSleepDateTime = DateTime.Now.AddMinutes(-settings.PersistedSettings.CurrentEvvConfiguration.AutoLogoutInMinutes).AddSeconds(secondsShortOfTheLimit);
        app.Phone.Resume();

        Assert.Equal(timesOut, app.Phone.Show().Contains("Application has timed out."));
        if (timesOut)
        {
            app.Phone.Tap("Ok");
            app.WaitForLogin();
        }
        else
        {
            Assert.IsType<AppointmentsPage>(app.Phone.TopPage);
        }
    }

    [Fact]
    public async Task SleepSavesSettingsAndClosesTheStores_WhichWorkAgainAfterResume()
    {
        using var app = EvvApp.SignedIn();
        var store = EvvApp.Get<ILocalDataService>();
        app.Phone.Sleep();

        Assert.Empty(app.Phone.Crashes);
        Assert.All(Stores(store), s => Assert.True((bool)typeof(CouchbaseDataService).GetField("isClosed", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(s)));
        var saved = (await store.GetAsync<PersistedSettings>(DataSourceType.System, "PersistedSettings", "PersSett")).Value;
        Assert.InRange(saved.AppSleepDateTime, DateTime.Now.AddMinutes(-1), DateTime.Now);

        app.Phone.Resume();
        app.Phone.Tap("NextDayButton");
        app.Phone.Tap("PreviousDayButton");
        app.Phone.WaitForText("Holloway, Margaret", EvvApp.Timeout);
        Assert.Empty(app.Phone.Crashes);
    }

    [Fact]
    public void ExpiredAccessTokenIsRefreshed_SoQueuedMessagesAreStillSent()
    {
        // The app takes a token for expired a minute early: this one is good for 15 s.
        using var app = new EvvApp(accessTokenLifetimeInSeconds: 75);
        app.LoginLive();
        app.Sync();
        var oAuth = EvvApp.Get<IOAuthService>();
        EvvApp.Wait(oAuth.HasAccessTokenExpired, "the access token to expire");

        // Clocking in queues StartEvvVisit, which waits while the token has expired.
        app.StartVisit();
        Assert.Empty(Directory.GetFiles(EvvApp.ServersState, "steward-*.jsonl"));

        // The timer's token check (every 30 s) refreshes it; the network coming back sends the queue.
        EvvApp.Wait(() => !oAuth.HasAccessTokenExpired(), "the access token to be refreshed", TimeSpan.FromSeconds(45));
        app.Phone.Network(false);
        app.Phone.Network(true);
        EvvApp.Wait(() => EvvApp.ServerCommands().Any(c => c.Contains("StartEvvVisit")), "StartEvvVisit at the server");
    }

    private static void LastTouch(DateTime time) =>
        typeof(SystemService).GetField("lastUserInteractionDateTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(EvvApp.Get<SystemService>(), time);

    private static IEnumerable<object> Stores(ILocalDataService store) =>
        typeof(LocalDataService).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Select(f => f.GetValue(store));
}
