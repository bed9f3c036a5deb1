/*
 * Starts App Center and the Syncfusion license, then builds the shared serializer, Guardiant
 * service, local data store, settings and logger. It registers them with the container, loads
 * persisted settings and shows the launch page. Registration runs only while the container is
 * unlocked, and the lifecycle handlers later resolve the logger, settings and SystemService from
 * it. OnSleep stamps the sleep time, logs usage durations, saves settings and closes the
 * databases. OnResume compares that stamp with the auto-logout limit, may force a logout, clears
 * the stamp and saves again.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Extended.Visuals;
using Brirevia.Essentials.Xam.Guardiant.Rigging;
using Brirevia.Essentials.Xam.OAuth.Rigging;
using Brirevia.Evv.Pages;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Services;
using Brirevia.StewardSender.Rigging;
using SimpleInjector.Advanced;
using Syncfusion.Licensing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Xamarin.Forms.Application
    {
        /// <summary>
        /// Services are built before the try block so the catch can still log through appLogger.
        /// App Center is started first so the loggers can send to it.
        /// </summary>
        public App()
        {
            AppCenter.Start(AppInfrastructure.AppCenterTokens, typeof(Analytics), typeof(Crashes));
            SyncfusionLicenseProvider.RegisterLicense(AppInfrastructure.SyncFusionLicenseKey);
            InitializeComponent();

            // One serializer instance is passed to the Guardiant service, the local data service
            // and the settings, and is also registered, so all of them resolve to the same object.
            ISerializer serializer = new Serializer();
            Essentials.Xam.Guardiant.Interfaces.IGuardiantService guardiantService = new GuardiantService(AppInfrastructure.GuardiantConfiguration, serializer);

            var localDataService = new LocalDataService(serializer);
            // This single settings object is registered under three settings interfaces below, so
            // every one of them resolves to the same instance and the same PersistedSettings.
            var appSettings = new AppSettings(localDataService, serializer) { UseAppCenterLogger = true, UseConsoleLogger = true, UseBrireviaLogger = true };
            var appLogger = new AppLogger(appSettings, guardiantService) { LogDataValues = false };

            var postmanSettings = new PostmanSettings()
            {
                MaximumNumberOfConcurrentHttpRequests = 4
            };

            try
            {
                // A SimpleInjector container locks after its first resolve and then rejects new
                // registrations. When App is constructed again with a locked container, this block
                // is skipped and the container keeps its earlier instances, not the ones just
                // created above.
                if (!AppInfrastructure.Container.IsLocked)
                {
                    AppInfrastructure.Container.RegisterInstance<IAppLogger>(appLogger);
                    AppInfrastructure.Container.RegisterInstance<Essentials.Xam.Interfaces.IAppSettings>(appSettings);
                    AppInfrastructure.Container.RegisterInstance<Brirevia.Essentials.Xam.Extended.Interfaces.IAppSettings>(appSettings);
                    AppInfrastructure.Container.RegisterInstance<Interfaces.IAppSettings>(appSettings);
                    AppInfrastructure.Container.RegisterInstance(serializer);
                    AppInfrastructure.Container.RegisterInstance<IHasher>(new Hasher(new HasherSettings(false, 10)));
                    AppInfrastructure.Container.RegisterInstance(guardiantService);
                    AppInfrastructure.Container.RegisterInstance<Interfaces.ILocalDataService>(localDataService);
                    AppInfrastructure.Container.RegisterInstance(postmanSettings);
                    // RegisterSingleton gives one instance per container, created on first
                    // resolve.
                    AppInfrastructure.Container.RegisterSingleton<DemoRemoteDataService>();
                    AppInfrastructure.Container.RegisterSingleton<LiveRemoteDataService>();
                    AppInfrastructure.Container.RegisterSingleton<Essentials.Xam.OAuth.Interfaces.IOAuthService, OAuthService>();
                    AppInfrastructure.Container.RegisterSingleton<Postman>();
                    AppInfrastructure.Container.RegisterSingleton<Interfaces.IRemoteDataService, Services.RemoteDataService>();
                    AppInfrastructure.Container.RegisterSingleton<SystemService>();
                    AppInfrastructure.Container.RegisterSingleton<VersionControlService>();

                    OAuthConfiguration oAuthConfiguration = new OAuthConfiguration();
                    // The same configuration object is stored for the PRD environment and then
                    // registered as IOAuthConfiguration, so both refer to one instance.
                    AppInfrastructure.SetOAuthConfiguration(Essentials.Enumerations.Environment.PRD, oAuthConfiguration);

                    AppInfrastructure.Container.RegisterInstance<Essentials.Xam.OAuth.Interfaces.IOAuthConfiguration>(oAuthConfiguration);

                    // .Result blocks the constructor until the read from the System data source
                    // completes.
                    var response = localDataService.GetAsync<PersistedSettings>(Enumerations.DataSourceType.System, "PersistedSettings", "PersSett").Result;

                    // A failed read or a null value both fall back to a new PersistedSettings.
                    // After this block PersistedSettings is never null, and OnSleep and OnResume
                    // dereference it directly.
                    if (response.WasSuccessful() && response.Value != null)
                    {
                        appSettings.PersistedSettings = response.Value;
                    }
                    else
                    {
                        appSettings.PersistedSettings = new PersistedSettings();
                    }

                    ApplyTheme();

                    appLogger.Log("Startup", nameof(App));
                }

                // This 50 ms blocking wait runs whether or not registration was skipped.
                Task.Delay(50).Wait();

                // If anything above throws, this line is not reached and MainPage stays unset. The
                // exception is only logged.
                MainPage = new AppLaunchPage();
            }
            catch (Exception ex)
            {
                // When registration was skipped, this is the locally built logger, not the
                // instance held by the container.
                appLogger.Log(ex);
            }
        }

        public void ApplyTheme()
        {
        }

        /// <summary>
        /// The handler is async void, so the framework does not wait for the awaits below. The 50
        /// ms wait blocks before the container is used.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            Task.Delay(50).Wait();

            var appLogger = AppInfrastructure.Container.GetInstance<IAppLogger>();
            var appSettings = AppInfrastructure.Container.GetInstance<Interfaces.IAppSettings>();

            // When IsRedirectingOutsideApp is set, all resume bookkeeping is skipped, matching the
            // same check in OnSleep.
            if (!appSettings.IsRedirectingOutsideApp)
            {
                // This starts a new in-use window. The logged-in window restarts only if a user is
                // logged in and is otherwise cleared.
                appSettings.AppInUseStarted = DateTimeOffset.Now;

                if (appSettings.IsLoggedIn)
                {
                    appSettings.UserLoggedInStarted = DateTimeOffset.Now;
                }
                else
                {
                    appSettings.UserLoggedInStarted = null;
                }

                // DateTime.MinValue means no sleep has been recorded. OnSleep sets the value and
                // the reset below clears it.
                if (appSettings.PersistedSettings.AppSleepDateTime != DateTime.MinValue)
                {
                    TimeSpan appSleepDuration = DateTime.Now - appSettings.PersistedSettings.AppSleepDateTime;

                    // The default limit is 20 minutes, and the comparison is strict. For example,
                    // a sleep stamp of 10:00 and a resume at 10:25 gives 25 > 20, so the user is
                    // logged out. At exactly 20.0 minutes, or with AutoLogoutInMinutes set to 30,
                    // nothing happens.
                    if (appSleepDuration.TotalMinutes > (appSettings.PersistedSettings?.CurrentEvvConfiguration?.AutoLogoutInMinutes ?? 20))
                    {
                        await NorrovioMessageBox.ShowAsync("Notification", "Application has timed out.");

                        // ForceLogout is sent only after the ShowAsync task completes. Subscribers
                        // registered for sender type object receive it.
                        MessagingCenter.Send<object>(this, "ForceLogout");
                    }
                }

                // Clearing the stamp and saving it stops a later resume with no sleep in between
                // from timing out again.
                appSettings.PersistedSettings.AppSleepDateTime = DateTime.MinValue;
                await appSettings.SavePersistedSettingsAsync();
                ApplyTheme();

                // This turns the app timer logic back on after OnSleep turned it off.
                AppInfrastructure.Container.GetInstance<SystemService>().ExecuteAppTimerLogic = true;

                if (!string.IsNullOrWhiteSpace(appSettings.PersistedSettings?.CurrentStaffMemberID))
                {
                    // AppInUseStarted was set a moment earlier on this path, so the logged
                    // duration is close to zero. Logging happens only when a staff member ID is
                    // stored.
                    appLogger.Log("AppInUse", nameof(OnResume), logTarget: LogTarget.AppCenter | LogTarget.Console, appAndDeviceInfoLogTarget: LogTarget.AppCenter, logParameters: new LogParameter("DurationInSeconds", (DateTimeOffset.Now - appSettings.AppInUseStarted).TotalSeconds.ToString("F2"), LogTarget.AppCenter));
                }
            }
        }

        protected override async void OnSleep()
        {
            var appLogger = AppInfrastructure.Container.GetInstance<IAppLogger>();
            var appSettings = AppInfrastructure.Container.GetInstance<Interfaces.IAppSettings>();

            if (!appSettings.IsRedirectingOutsideApp)
            {
                // The timer logic stays off until the next OnResume re-enables it.
                AppInfrastructure.Container.GetInstance<SystemService>().ExecuteAppTimerLogic = false;
                // OnResume measures the sleep duration from this stamp, and it is saved below.
                appSettings.PersistedSettings.AppSleepDateTime = DateTime.Now;

                // Both Scope and CurrentStaffMemberID must be non-empty for either duration to be
                // logged.
                if (!string.IsNullOrEmpty(appSettings.PersistedSettings.Scope) && !string.IsNullOrEmpty(appSettings.PersistedSettings.CurrentStaffMemberID))
                {
                    if (appSettings.IsLoggedIn)
                    {
                        if (appSettings.UserLoggedInStarted.HasValue)
                        {
                            // The duration runs from the logged-in start set in OnResume. For
                            // example, 09:00 to 09:30 is logged as "1800.00".
                            appLogger.Log("AppInUseWhileUserLoggedIn", nameof(OnSleep), logTarget: LogTarget.AppCenter | LogTarget.Console, appAndDeviceInfoLogTarget: LogTarget.AppCenter, logParameters: new LogParameter("DurationInSeconds", (DateTimeOffset.Now - appSettings.UserLoggedInStarted.Value).TotalSeconds.ToString("F2"), LogTarget.AppCenter));
                        }
                    }

                    // The duration runs from AppInUseStarted, which was set in OnStart or the last
                    // OnResume.
                    appLogger.Log("AppInUse", nameof(OnSleep), logTarget: LogTarget.AppCenter | LogTarget.Console, appAndDeviceInfoLogTarget: LogTarget.AppCenter, logParameters: new LogParameter("DurationInSeconds", (DateTimeOffset.Now - appSettings.AppInUseStarted).TotalSeconds.ToString("F2"), LogTarget.AppCenter));
                }

                // The save is awaited, so it has finished before the databases are closed.
                await appSettings.SavePersistedSettingsAsync();

                // The databases close in the order App, Messages, System. CloseAllDatabases is
                // async void, so OnSleep goes on after its first await, and the remaining closes
                // finish later.
                this.CloseAllDatabases(appLogger);
            }

            // Because of the await above, on the non-redirect path this call runs as a
            // continuation after the save, not before OnSleep first returns.
            base.OnSleep();
        }

        /// <summary>
        /// Each start gets a fresh session ID and clears the logged-in start, so that window only
        /// begins again on a later resume.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            var appLogger = AppInfrastructure.Container.GetInstance<IAppLogger>();
            var appSettings = AppInfrastructure.Container.GetInstance<Interfaces.IAppSettings>();

            appSettings.AppInUseStarted = DateTimeOffset.Now;
            appSettings.AppSessionID = Guid.NewGuid().ToString();
            appSettings.UserLoggedInStarted = null;

            if (!string.IsNullOrWhiteSpace(appSettings.PersistedSettings?.CurrentStaffMemberID))
            {
                // AppInUseStarted was set just above, so the duration logged here is near zero.
                appLogger.Log("AppInUse", nameof(OnStart), logTarget: LogTarget.AppCenter | LogTarget.Console, appAndDeviceInfoLogTarget: LogTarget.AppCenter, logParameters: new LogParameter("DurationInSeconds", (DateTimeOffset.Now - appSettings.AppInUseStarted).TotalSeconds.ToString("F2"), LogTarget.AppCenter));
            }
        }

        /// <summary>
        /// Each close is awaited, so App finishes before Messages starts and Messages before
        /// System. The cast throws if the registered ILocalDataService is not a LocalDataService.
        /// </summary>
        private async void CloseAllDatabases(IAppLogger appLogger)
        {
            var localDataService = (LocalDataService)AppInfrastructure.Container.GetInstance<Interfaces.ILocalDataService>();
            await this.CloseDatabase(appLogger, localDataService, Enumerations.DataSourceType.App);
            await this.CloseDatabase(appLogger, localDataService, Enumerations.DataSourceType.Messages);
            await this.CloseDatabase(appLogger, localDataService, Enumerations.DataSourceType.System);
        }

        /// <summary>
        /// Only a failed close is logged, together with its status, message and the time since
        /// startTime. A successful close is silent. The Method parameter is fixed to App.OnSleep
        /// because OnSleep is the only caller through CloseAllDatabases.
        /// </summary>
        private async Task CloseDatabase(IAppLogger appLogger, LocalDataService localDataService, Enumerations.DataSourceType dataSourceType)
        {
            var startTime = DateTimeOffset.Now;
            IResponse closeDatabaseResponse = await localDataService.CloseDatabaseAsync(dataSourceType);
            if (!closeDatabaseResponse.WasSuccessful())
            {
                appLogger.Log($"CloseDatabase: {dataSourceType}", "Unsuccessful", logTarget: LogTarget.AppCenter | LogTarget.Console, appAndDeviceInfoLogTarget: LogTarget.AppCenter,
                    logParameters: new LogParameter[]
                    {
                            new LogParameter("DurationInSeconds", (DateTimeOffset.Now - startTime).TotalSeconds.ToString("F2"), LogTarget.AppCenter),
                            new LogParameter("ExceptionCategory", "Xamarin", LogTarget.AppCenter),
                            new LogParameter("ExecutionStatus", closeDatabaseResponse.Status.ToString(), LogTarget.AppCenter),
                            new LogParameter("LogEventName", nameof(CloseDatabase), LogTarget.AppCenter),
                            new LogParameter("Method", "App.OnSleep", LogTarget.AppCenter),
                            new LogParameter("Message", closeDatabaseResponse.Message, LogTarget.AppCenter)
                    });
            }
        }
    }
}
