/*
 * Drives the login page through the phone's taps and typing, then checks what sign-in left behind:
 * persisted settings, local store contents, app settings flags and the servers' steward log. The
 * tests cover location permission, scope validation, live and demo login, re-login with the stored
 * refresh token and PIN, offline login, and a scope change that wipes local data. The helpers
 * Validate, TapLogin and LoginEnabled each wait for the page to reach a usable state before
 * acting. LoginEnabled reads the page on the main thread. Each test works against the app created
 * in its own using block, and disposal ends it.
 */
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Xam.OAuth.Interfaces;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Pages;
using Brirevia.Evv.Rigging;
using Xamarin.Forms;
using Environment = Brirevia.Essentials.Enumerations.Environment;

namespace Brirevia.Evv.Tests;

/// <summary>
/// Signing in: location permission, scope validation, live sign-in with a recorded PIN, demo mode, re-login with the
/// stored refresh token and PIN, offline login, and the scope change that wipes the local data.
/// </summary>
public class SignInTests
{
    [Fact]
    public void LiveSignInRecordsPinAndStaffMemberThenOffersSync()
    {
        using var app = new EvvApp();
        Assert.IsType<SyncPage>(app.LoginLive());
        app.Phone.WaitForText("Hello Alex", EvvApp.Timeout);

        // Read back from the System data source rather than from in-memory settings, so the
        // assertions cover what sign-in wrote to storage.
        var saved = EvvApp.Get<ILocalDataService>().GetAsync<PersistedSettings>(DataSourceType.System, "PersistedSettings", "PersSett").Result.Value;
        Assert.Equal(("Brirevia:AGENCY", "SM-1001", "1234"), (saved.Scope, saved.CurrentStaffMemberID, saved.CurrentSecurityPin));
        Assert.NotEmpty(saved.RefreshToken);
    }

    [Fact]
    public void DemoModeSignsInAndSyncsWithoutServers()
    {
        using var app = new EvvApp();
        app.WaitForLogin();
        // The servers are stopped only once the login page is up, so the demo login and sync that
        // follow must succeed with no server reachable.
        EvvApp.StopServers();
        app.LoginDemo();
        app.Sync();
        app.Phone.WaitForText("Holloway, Margaret", EvvApp.Timeout);
        Assert.Equal(AppMode.Demo, EvvApp.Get<IAppSettings>().AppMode);
    }

    [Fact]
    public void DeniedLocationShowsRetryUntilGranted()
    {
        using var app = new EvvApp();
        app.WaitForLogin();
        // Permission is refused before the restart, so the app meets the refusal while it starts
        // up.
        app.Phone.Permission(false);
        app.Restart();
        app.Phone.WaitForText("Location Access Denied", EvvApp.Timeout);
        app.Phone.Tap("Ok");
        // After the denial is dismissed, the scope entry must stay hidden until permission is
        // granted and retried.
        Assert.DoesNotContain("ScopeEntry", app.Phone.Show());

        app.Phone.Permission(true);
        app.Phone.Tap("RetryPermissionButton");
        Assert.Contains("ScopeEntry", app.Phone.Show());
        Assert.DoesNotContain("RetryPermissionButton", app.Phone.Show());
    }

    [Fact]
    public void ScopeMustMatchExactlyOneEnvironment()
    {
        using var app = new EvvApp();
        app.WaitForLogin();
        var settings = EvvApp.Get<IAppSettings>();

        Validate(app, "Brirevia:NOPE");
        app.Phone.WaitForText("Invalid scope.", EvvApp.Timeout);
        Validate(app, "Brirevia:TWOENV");
        app.Phone.WaitForText("defined in multiple environments: PROD,QA.", EvvApp.Timeout);
        // Neither rejected scope may leave an environment selected or the Login button enabled.
        Assert.Null(settings.CurrentCareFabricEnvironmentSettings);
        Assert.False(LoginEnabled(app));

        Validate(app, "Brirevia:DEV");
        // Polled, because the button enables only after the DEV scope has been checked.
        EvvApp.Wait(() => LoginEnabled(app), "the Login button to enable");
        Assert.Equal(Environment.Development, settings.CurrentCareFabricEnvironmentSettings.Environment);
        // A valid scope also points the OAuth configuration at that environment's authorize host.
        Assert.Equal("oauthtest.identity.example", EvvApp.Get<IOAuthConfiguration>().AuthorizeUri.Host);
    }

    [Fact]
    public void ReloginTakesStoredRefreshTokenAndPin_ThreeWrongPinsFallBackToFullSignIn()
    {
        using var app = new EvvApp();
        app.LoginLive();
        app.Restart();
        TapLogin(app);
        app.Phone.WaitForText("Please enter your PIN to login.", EvvApp.Timeout);
        app.Phone.Type("PasswordEntry", "0000");
        app.Phone.Tap("ProceedButton");
        // One wrong PIN counts as attempt 1 of 3 and leaves the PIN prompt open, so the correct
        // PIN still gets through.
        app.Phone.WaitForText("Attempts: 1/3", EvvApp.Timeout);
        app.Phone.Type("PasswordEntry", "1234");
        app.Phone.Tap("ProceedButton");
        app.Phone.WaitFor<SyncPage>(EvvApp.Timeout);

        app.Restart();
        TapLogin(app);
        app.Phone.WaitForText("Please enter your PIN to login.", EvvApp.Timeout);
        // Three wrong PINs use up all 3 attempts. The app then falls back to the full sign-in,
        // which asks for a new PIN, and that PIN replaces the stored one.
        foreach (var pin in new[] { "0000", "1111", "2222" })
        {
            app.Phone.Type("PasswordEntry", pin);
            app.Phone.Tap("ProceedButton");
        }
        app.Phone.WaitForText("please create a PIN", EvvApp.Timeout);
        app.Phone.Type("PasswordEntry", "5678");
        app.Phone.Tap("ProceedButton");
        app.Phone.WaitFor<SyncPage>(EvvApp.Timeout);
        Assert.Equal("5678", EvvApp.Get<IAppSettings>().PersistedSettings.CurrentSecurityPin);
    }

    [Fact]
    public void CancelledSignInKeepsTheStoredStaffMemberPinAndRefreshToken()
    {
        using var app = new EvvApp();
        app.LoginLive();
        app.Restart();
        var settings = EvvApp.Get<IAppSettings>().PersistedSettings;
        var refreshToken = settings.RefreshToken;

        // With the sign-in service gone, the refresh fails and the sign-in page never comes back to the app.
        EvvApp.Wait(() => LoginEnabled(app), "the Login button to enable");
        EvvApp.StopServers();
        TapLogin(app);
        app.Phone.WaitForText("User Canceled", EvvApp.Timeout);
        // The settings object was taken before the cancelled attempt. It must still hold the same
        // staff member, PIN and refresh token.
        Assert.Equal(("SM-1001", "1234", refreshToken), (settings.CurrentStaffMemberID, settings.CurrentSecurityPin, settings.RefreshToken));
    }

    [Fact]
    public void OfflineLoginNeedsStoredRefreshTokenThenTakesPinOnly()
    {
        using var app = new EvvApp();
        Validate(app, "Brirevia:AGENCY");
        EvvApp.Wait(() => LoginEnabled(app), "the Login button to enable");
        app.Phone.Network(false);
        app.Phone.Tap("LoginButton");
        // With no stored refresh token, an offline login is refused and the app stays on the
        // authorization page, not logged in.
        app.Phone.WaitForText("Offline and never previously logged in.", EvvApp.Timeout);
        Assert.IsType<AuthorizationPage>(app.Phone.TopPage);
        Assert.False(EvvApp.Get<IAppSettings>().IsLoggedIn);

        app.Phone.Network(true);
        // Waited on again, because the scope is checked anew once the network returns.
        EvvApp.Wait(() => LoginEnabled(app), "the scope to validate again");
        app.LoginLive();
        app.Restart();
        EvvApp.Wait(() => LoginEnabled(app), "the Login button to enable");
        app.Phone.Network(false);
        // Both the network and the servers are off, so only the refresh token and PIN stored by
        // the live login above can let the user in.
        EvvApp.StopServers();
        app.Phone.Tap("LoginButton");
        app.Phone.WaitForText("Please enter your PIN to login.", EvvApp.Timeout);
        app.Phone.Type("PasswordEntry", "1234");
        app.Phone.Tap("ProceedButton");
        // An offline login is flagged in app settings, and a schedule refresh is then refused.
        app.Phone.WaitForText("You logged in offline therefore you cannot refresh.", EvvApp.Timeout);
        Assert.True(EvvApp.Get<IAppSettings>().IsLoggedInWhileDisconnected);
    }

    [Fact]
    public void ChangingScopeUndoesSavedVisitAndWipesLocalDataAfterConfirmation()
    {
        using var app = new EvvApp();
        app.LoginLive();
        app.Sync();
        var store = EvvApp.Get<ILocalDataService>();
        var appointmentID = $"APT-3004-{DateTime.Today:yyyyMMdd}";
        // A visit holding only its IDs is enough for the scope-change warning to count it as 1
        // in-progress visit.
        store.UpsertAsync(DataSourceType.App, "EvvVisits", new EvvVisit { AppointmentID = new CareFabricID { ID = appointmentID }, EvvVisitID = new CareFabricID { ID = Guid.NewGuid().ToString() } }, appointmentID).Wait();
        app.Phone.Tap("MenuButton");
        app.Phone.Tap("LogoutButton");
        app.Phone.Tap("Yes");

        Validate(app, "Brirevia:DEV");
        TapLogin(app);
        // The counts come from the store: no messages were queued, and there is the one visit
        // upserted above.
        app.Phone.WaitForText("Changing scope will remove all data including 0 queued message(s) and 1 in-progress visit(s)?", EvvApp.Timeout);
        app.Phone.Tap("Yes");
        app.Phone.WaitForText("please create a PIN", EvvApp.Timeout);
        app.Phone.Type("PasswordEntry", "5678");
        app.Phone.Tap("ProceedButton");
        // The new scope signs in a different staff member, which shows the user data came from the
        // DEV environment.
        app.Phone.WaitForText("Hello Jordan", EvvApp.Timeout);

        Assert.Empty(store.GetAllAsync<EvvVisit>(DataSourceType.App, "EvvVisits").Result.Value);
        Assert.Empty(store.GetAllAsync<MobileAppointment>(DataSourceType.App, "MobileAppointments").Result.Value);
        // The wipe still sends an UndoEvvVisit for the dropped visit. Single expects exactly one
        // steward-*.jsonl file in the servers' state folder.
        Assert.Contains(File.ReadLines(Directory.GetFiles(EvvApp.ServersState, "steward-*.jsonl").Single()), line => line.Contains("\"UndoEvvVisit\"") && line.Contains(appointmentID));
    }

    private static void Validate(EvvApp app, string scope)
    {
        // Checked on the main thread until the top page is an enabled authorization page, so the
        // scope is never typed while the page is absent or disabled.
        EvvApp.Wait(() => app.Phone.OnMainThread(() => app.Phone.TopPage is AuthorizationPage page && page.IsEnabled), "the login page to take input");
        app.Phone.Type("ScopeEntry", scope);
        app.Phone.Tap("ValidateScopeButton");
    }

    private static void TapLogin(EvvApp app)
    {
        // Polled first, so the tap does not land on a disabled button.
        EvvApp.Wait(() => LoginEnabled(app), "the Login button to enable");
        app.Phone.Tap("LoginButton");
    }

    /// <summary>
    /// FindByName gives null when the top page has no LoginButton. The null-conditional then yields
    /// null, and the comparison with true makes that false instead of throwing.
    /// </summary>
    private static bool LoginEnabled(EvvApp app) =>
        app.Phone.OnMainThread(() => ((VisualElement)app.Phone.TopPage.FindByName("LoginButton"))?.IsEnabled == true);
}
