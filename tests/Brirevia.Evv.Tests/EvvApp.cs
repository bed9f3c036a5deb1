using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Pages;
using Brirevia.Evv.Rigging;
using Plugin.Fingerprint;
using PhoneHost;
using SimpleInjector;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Brirevia.Evv.Tests;

/// <summary>
/// A freshly installed app on a new phone, started as 002_BrireviaEvv/Start starts it, with the servers stand-in
/// answering for every remote host. Xamarin.Forms and the app's container are process-wide, so tests run one at a time.
/// </summary>
public sealed class EvvApp : IDisposable
{
    public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

    private static readonly string Root = Directory.CreateTempSubdirectory("evv-tests-").FullName;
    private static readonly Servers.RemoteHosts Hosts = new Servers.RemoteHosts();
    private static int port;
    private static int runs;

    /// <summary>
    /// Installs and starts the app. The servers stand-in restarts with a fresh state folder and, when given, the
    /// store's published version and the sign-in service's access token lifetime.
    /// </summary>
    public EvvApp(string publishedVersion = null, int? accessTokenLifetimeInSeconds = null)
    {
        var run = Path.Combine(Root, (++runs).ToString());
        StartServers(Path.Combine(run, "servers"), publishedVersion, accessTokenLifetimeInSeconds);

        DataFolder = Directory.CreateDirectory(Path.Combine(run, "phone")).FullName;
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);

        // The device as a new phone has it: online, location allowed and at the first client's address, no fingerprint.
        Connectivity.ConnectionProfiles = new[] { ConnectionProfile.WiFi };
        Connectivity.NetworkAccess = NetworkAccess.Internet;
        Permissions.Status = Permissions.Answer = PermissionStatus.Granted;
        Geolocation.LastKnownLocation = new Location(39.799, -89.644);
        CrossFingerprint.SensorAvailable = CrossFingerprint.ScanAccepted = false;

        Phone = StartApp();
    }

    /// <summary>
    /// The phone the app runs on.
    /// </summary>
    public Phone Phone { get; private set; }

    /// <summary>
    /// The phone's app data folder (XDG_DATA_HOME): databases, secure storage, appcenter.log.
    /// </summary>
    public string DataFolder { get; }

    /// <summary>
    /// The servers stand-in's state folder of this test (steward-*.jsonl, guardiant.log).
    /// </summary>
    public static string ServersState { get; private set; }

    /// <summary>
    /// Takes the servers stand-in off the network until the next app starts it, as a phone without network finds them.
    /// </summary>
    public static void StopServers() => Hosts.Stop();

    /// <summary>
    /// Returns the app's registered service.
    /// </summary>
    public static T Get<T>() where T : class => AppInfrastructure.Container.GetInstance<T>();

    /// <summary>
    /// Waits for the login page.
    /// </summary>
    public AuthorizationPage WaitForLogin() => Phone.WaitFor<AuthorizationPage>(Timeout);

    /// <summary>
    /// Signs in to demo mode (no server) and waits for the page after login (the sync page on a new phone).
    /// </summary>
    public void LoginDemo()
    {
        WaitForLogin();
        Phone.WaitForText("ValidateScopeButton", Timeout);
        Phone.DoubleTap("AppLogoImage");
        Phone.Type("ScopeEntry", "Brirevia:DEMO");
        Phone.Tap("ValidateScopeButton");
        Wait(() => Phone.OnMainThread(() => ((VisualElement)Phone.TopPage.FindByName("LoginButton")).IsEnabled), "the Login button to enable");
        Phone.Tap("LoginButton");
        Phone.WaitFor<SyncPage>(Timeout);
    }

    /// <summary>
    /// Signs in live with <paramref name="scope"/> through the sign-in stand-in, gives <paramref name="pin"/> when the
    /// app asks for it (recorded on a first login, checked on a later one), and waits for the page after login.
    /// </summary>
    public Page LoginLive(string scope = "Brirevia:AGENCY", string pin = "1234")
    {
        WaitForLogin();
        Phone.WaitForText("ValidateScopeButton", Timeout);
        Phone.Type("ScopeEntry", scope);
        Phone.Tap("ValidateScopeButton");
        Wait(() => Phone.OnMainThread(() => ((VisualElement)Phone.TopPage.FindByName("LoginButton")).IsEnabled), "the Login button to enable");
        Phone.Tap("LoginButton");
        Phone.WaitForText("PasswordEntry", Timeout);
        Phone.Type("PasswordEntry", pin);
        Phone.Tap("ProceedButton");
        Wait(() => Phone.TopPage is SyncPage || Phone.TopPage is AppointmentsPage, "the page after login");
        return Phone.TopPage;
    }

    /// <summary>
    /// Runs the sync offered after login and waits for the appointments page.
    /// </summary>
    public AppointmentsPage Sync()
    {
        Phone.WaitFor<SyncPage>(Timeout);
        Phone.Tap("ContinueButton");
        return Phone.WaitFor<AppointmentsPage>(TimeSpan.FromSeconds(60));
    }

    /// <summary>
    /// A new app signed in to demo mode and synced, on the appointments page.
    /// </summary>
    public static EvvApp SignedIn()
    {
        var app = new EvvApp();
        app.LoginDemo();
        app.Sync();
        return app;
    }

    /// <summary>
    /// Clocks in to the first appointment <paramref name="daysBack"/> days ago, the one of <paramref name="hours"/>, at
    /// <paramref name="time"/> of that day (yesterday's 9:00 appointment by default).
    /// </summary>
    public void StartVisit(int daysBack = 1, string hours = "9:00 AM - 10:00 AM", string time = "09:05")
    {
        for (var day = 0; day < daysBack; day++)
            Phone.Tap("PreviousDayButton");
        Phone.WaitForText(hours, Timeout);
        Phone.Tap("ClockInButton");
        Phone.WaitFor<VisitClockInPage>(Timeout);
        Pick("ActualVisitTimeButton", time);
        Phone.Tap("StartVisitButton");
        Phone.WaitFor<VisitInProgressPage>(Timeout);
    }

    /// <summary>
    /// Clocks in to yesterday's 9:00 appointment at 9:20, clocks out at 10:00 and confirms, reaching the validation page.
    /// </summary>
    public void ReachValidation()
    {
        StartVisit(time: "09:20");
        Phone.Tap("ClockOutButton");
        Phone.WaitFor<VisitClockOutPage>(Timeout);
        Pick("ActualVisitEndTimeButton", "10:00");
        Phone.Tap("CompleteButton");
        Phone.Tap("Confirm");
        Phone.WaitFor<VisitValidationPage>(Timeout);
    }

    /// <summary>
    /// Opens the date/time picker with <paramref name="button"/> and selects <paramref name="time"/> on
    /// <paramref name="day"/>, or on the day it shows.
    /// </summary>
    public void Pick(string button, string time, DateTime? day = null)
    {
        Phone.Tap(button);
        if (day != null)
            Phone.Type("TheDatePicker", day.Value.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture));
        Phone.Type("TheTimePicker", time);
        Phone.Tap("Select");
    }

    /// <summary>
    /// The commands the servers stand-in has kept in this test, one JSON line each.
    /// </summary>
    public static IEnumerable<string> ServerCommands() =>
        Directory.GetFiles(ServersState, "steward-*.jsonl").SelectMany(File.ReadAllLines);

    /// <summary>
    /// Waits until <paramref name="condition"/> holds.
    /// </summary>
    public static void Wait(Func<bool> condition, string what, TimeSpan? timeout = null)
    {
        var end = DateTime.UtcNow + (timeout ?? Timeout);
        while (!condition())
        {
            if (DateTime.UtcNow > end)
                throw new TimeoutException($"Waited in vain for {what}.");
            Thread.Sleep(100);
        }
    }

    /// <summary>
    /// Switches the phone off.
    /// </summary>
    public void Dispose() => Phone.Dispose();

    /// <summary>
    /// Switches the phone off and on again and starts the app anew (a cold start), keeping its data.
    /// </summary>
    public void Restart()
    {
        Phone.Dispose();
        Phone = StartApp();
    }

    private static Phone StartApp()
    {
        // Test-only reset: AppInfrastructure.Container is a static get-only property and SimpleInjector locks a
        // container at its first resolve, so each test's app gets a new one written into the property's backing field.
        // The field is init-only, which reflection's SetValue refuses once the type is initialised; an emitted stsfld does it.
        var field = typeof(AppInfrastructure).GetField("<Container>k__BackingField", BindingFlags.Static | BindingFlags.NonPublic);
        var setter = new DynamicMethod("ResetContainer", null, new[] { typeof(Container) }, typeof(AppInfrastructure), true);
        var il = setter.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Stsfld, field);
        il.Emit(OpCodes.Ret);
        setter.Invoke(null, new object[] { new Container() });

        // Subscriptions of earlier apps' pages and services (Xamarin.Forms' own tests reset them the same way).
        typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        typeof(Connectivity).GetField(nameof(Connectivity.ConnectivityChanged), BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);

        var phone = new Phone(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Brirevia.Evv"));
        phone.SettleTime = TimeSpan.FromMilliseconds(150);
        phone.Install("Caregiver", "com.brirevia.evv", "1.0.0", "1");
        AppInfrastructure.Container.RegisterSingleton<IImageUtils, Start.ImageUtils>();
        phone.Start(() => new App());
        return phone;
    }

    private static void StartServers(string state, string publishedVersion, int? accessTokenLifetimeInSeconds)
    {
        Hosts.Stop();
        Hosts.PublishedVersion = publishedVersion;
        Hosts.AccessTokenLifetimeInSeconds = accessTokenLifetimeInSeconds;
        ServersState = state;
        var caPath = Path.Combine(Root, "ca.pem");
        var dataPath = Path.Combine(AppContext.BaseDirectory, "data");
        if (port == 0)
        {
            port = Hosts.Start(0, caPath, dataPath, ServersState);

            // .NET reads the proxy when it makes its first HttpClient; OpenSSL reads SSL_CERT_FILE from the native
            // environment at the first TLS connection, which Environment.SetEnvironmentVariable does not reach.
            Environment.SetEnvironmentVariable("HTTPS_PROXY", $"http://127.0.0.1:{port}");
            setenv("SSL_CERT_FILE", caPath, 1);
        }
        else
        {
            Hosts.Start(port, caPath, dataPath, ServersState);
        }
    }

    [DllImport("libc")]
    private static extern int setenv(string name, string value, int overwrite);
}
