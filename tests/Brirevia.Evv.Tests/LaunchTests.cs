using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Pages;
using Brirevia.Evv.Rigging;
using Xamarin.Essentials;

namespace Brirevia.Evv.Tests;

/// <summary>
/// The app's start: its encrypted stores, and the version check against the store that decides between the login
/// page and the out-of-date page.
/// </summary>
public class LaunchTests
{
    [Fact]
    public void StartReachesLoginPage()
    {
        using var app = new EvvApp();
        app.WaitForLogin();
    }

    [Fact]
    public void NewerPublishedVersionReachesOutOfDatePage_WhichOpensTheStore()
    {
        using var app = new EvvApp(publishedVersion: "1.1.0");
        app.Phone.WaitFor<AppOutOfDatePage>(EvvApp.Timeout);

        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            app.Phone.Tap("GotoStoreButton");
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Contains("opens https://play.google.com/store/apps/details?id=com.brirevia.evv", output.ToString());
    }

    [Fact]
    public async Task StoresOpenWithTheStoredKeyOnTheNextStart_AndAreRebuiltWhenTheKeyIsLost()
    {
        using var app = new EvvApp();
        app.LoginDemo();
        app.Restart();
        app.WaitForLogin();
        Assert.Equal("Brirevia:DEMO", StoredScope());

        // A lost key (secure storage cleared) leaves stores no key opens: the app starts with new, empty ones.
        await SecureStorage.SetAsync(AppInfrastructure.SecureStorageKeyForLocalDataSourceEncryptionKey, "");
        app.Restart();
        app.WaitForLogin();
        Assert.Null(StoredScope());
    }

    private static string StoredScope() =>
        EvvApp.Get<ILocalDataService>().GetAsync<PersistedSettings>(DataSourceType.System, "PersistedSettings", "PersSett").Result.Value?.Scope;
}
