/*
 * Drives the sign-in screen: it switches between demo and online modes, keeps the login form
 * hidden until location permission is granted, and authenticates a user through token refresh,
 * biometrics or PIN, or a full external OAuth login. OnAppearing subscribes to connectivity
 * changes and calls ConfigurePage, which reruns scope validation whenever the device is online or
 * in demo mode. LoginButtonTapped starts a login: it wipes local data when the scope changes,
 * calls LoginAsync to authenticate, runs post-login work, and then replaces itself with the next
 * page. Credentials, scope and mode live in appSettings.PersistedSettings, which every path reads
 * and rewrites. The ignoreOnAppearingLogic flag stops the appearing and disappearing handlers from
 * redoing page setup while a login is in progress.
 */
using FormsControls.Base;
using Microsoft.AppCenter.Crashes;
using Brirevia.Essentials.CareFabric.Cdm;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Enumerations;
using Brirevia.Essentials.Xam.Extended.Visuals;
using Brirevia.Essentials.Xam.OAuth.Interfaces;
using Brirevia.Essentials.Xam.Rigging;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Services;
using Plugin.Fingerprint;
using Plugin.LatestVersion;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuthorizationPage : AnimationPage
    {
        private readonly IAppLogger appLogger;
        private readonly IAppSettings appSettings;
        private readonly ILocalDataService localDataService;
        private readonly IOAuthService oAuthService;
        private readonly IRemoteDataService remoteDataService;
        private readonly ISerializer serializer;
        private readonly SystemService systemService;

        /// <summary>
        /// Makes the location permission request run at most once per page instance, no matter how
        /// often the page reappears.
        /// </summary>
        private bool alreadyCheckedPermissions = false;
        /// <summary>
        /// While true, OnAppearing does no setup and OnDisappearing does not unsubscribe, so the
        /// connectivity subscription stays paired across a login that leaves and returns to the
        /// page.
        /// </summary>
        private bool ignoreOnAppearingLogic = false;
        /// <summary>
        /// Last width passed to OnSizeAllocated. It starts at 0, so the constructor's SetLoginWidth
        /// call runs before any real width has been recorded.
        /// </summary>
        private double loginWidth;

        public AuthorizationPage()
        {
            // Services come from the application container because the page has a parameterless
            // constructor.
            appLogger = AppInfrastructure.Container.GetInstance<IAppLogger>();
            appSettings = AppInfrastructure.Container.GetInstance<IAppSettings>();
            localDataService = AppInfrastructure.Container.GetInstance<ILocalDataService>();
            oAuthService = AppInfrastructure.Container.GetInstance<IOAuthService>();
            remoteDataService = AppInfrastructure.Container.GetInstance<IRemoteDataService>();
            serializer = AppInfrastructure.Container.GetInstance<ISerializer>();
            systemService = AppInfrastructure.Container.GetInstance<SystemService>();

            InitializeComponent();

            TheVersionLabel.Text = $"Version : {VersionTracking.CurrentVersion} ({VersionTracking.CurrentBuild})";

            // A persisted scope equal to "brirevia:demo" (compared ignoring case) is shown as a
            // blank entry, so the user must type a real scope. Any other persisted scope is shown
            // as is.
            ScopeEntry.Text = "brirevia:demo".Equals(appSettings.PersistedSettings.Scope, StringComparison.OrdinalIgnoreCase) ? string.Empty : appSettings.PersistedSettings.Scope;

            SetLoginWidth();

            // Calls the system service with false. This page instead handles connectivity changes
            // itself, through the handler it subscribes in OnAppearing.
            systemService.SetListenForConnectivityChanges(false);
        }

        #region Event Handlers

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (ignoreOnAppearingLogic == false)
            {
                // Subscribed on each setup pass and removed in OnDisappearing under the same flag
                // test, so each subscription is matched by one removal.
                Connectivity.ConnectivityChanged += ConnectivityChanged;

                // Broadcasts "StopAutoLogoutTimer" with this page as the sender, on every setup
                // pass.
                MessagingCenter.Send((object)this, "StopAutoLogoutTimer");

                // IsEnabled is false while LoginButtonTapped is running, so reappearing during a
                // login does not rerun validation. With a blank scope, only the status icon is
                // changed.
                if (IsEnabled && !string.IsNullOrWhiteSpace(ScopeEntry.Text))
                {
                    ConfigurePage();
                }
                else
                {
                    ScopeStatusIconLabel.Text = "\uF059";
                    ScopeStatusIconLabel.TextColor = Color.Yellow;
                }

                if (alreadyCheckedPermissions == false)
                {
                    // The login form stays hidden and the retry panel stays visible until
                    // GetPermissionToLocation sees a granted status.
                    this.LoginBorder.IsVisible = false;
                    this.RetryPermissionBorder.IsVisible = true;

                    // Set before the await, so a second OnAppearing that fires while the
                    // permission request is still pending skips the request.
                    alreadyCheckedPermissions = true;
                    await this.GetPermissionToLocation();
                }
            }
        }

        protected override bool OnBackButtonPressed()
        {
            return true; // return true to disable back button
        }

        protected override void OnDisappearing()
        {
            if (ignoreOnAppearingLogic == false)
            {
                Connectivity.ConnectivityChanged -= ConnectivityChanged;
            }
            
            base.OnDisappearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // SetLoginWidth is recomputed only when the width actually changes. Height-only
            // changes, such as a keyboard resizing the page, do nothing here.
            if (width.Equals(loginWidth) == false)
            {
                loginWidth = width;
                SetLoginWidth();
            }
        }

        private void AppLogoImageDoubleTapped(object sender, EventArgs e)
        {
            // The button caption records the current mode. "Login" means online mode, and a tap
            // switches to demo mode.
            if (LoginButton.Text == "Login")
            {
                LoginButton.Text = "DEMO";
                ScopeStatusIconLabel.FontFamily = "Font Awesome 5 Free-Solid-900";
                ScopeStatusIconLabel.Text = "\uF128";
                ScopeStatusIconLabel.TextColor = Color.Yellow;

                // Demo mode seeds a fixed PIN, staff member and biometrics flag, and clears the
                // refresh token and scope. A demo session therefore never reuses real credentials.
                appSettings.AppMode = AppMode.Demo;
                appSettings.PersistedSettings.CurrentSecurityPin = "88664422";
                appSettings.PersistedSettings.CurrentStaffMemberID = "StaffMember01";
                appSettings.PersistedSettings.IsSecurityBiometricsEnabled = true;
                appSettings.PersistedSettings.RefreshToken = string.Empty;
                appSettings.PersistedSettings.Scope = string.Empty;
            }
            else
            {
                LoginButton.Text = "Login";

                // Going back to online mode clears the PIN, user name and refresh token. The user
                // then has to authenticate fully on the next login.
                appSettings.AppMode = AppMode.Online;
                appSettings.PersistedSettings.CurrentSecurityPin = string.Empty;
                appSettings.PersistedSettings.CurrentUserName = string.Empty;
                appSettings.PersistedSettings.RefreshToken = string.Empty;
            }
            // Reconfigures the controls for the new mode and reruns the scope text handler with
            // null event args, so the UI reflects the current entry text.
            ConfigurePage();
            ScopeTextChanged(this, null);
        }

        private void ConfigurePage()
        {
            // Demo mode is treated like being online: scope editing stays enabled and validation
            // runs at once, even with no network.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet || appSettings.AppMode.Equals(AppMode.Demo))
            {
                ScopeEntry.IsEnabled = true;
                ValidateScopeButton.IsEnabled = true;
                ScopeStatusIconLabel.IsVisible = true;

                ValidateScopeButtonTapped(this, null);
            }
            else // Not Connected
            {
                ScopeEntry.IsEnabled = false;
                ValidateScopeButton.IsEnabled = false;
                ScopeStatusIconLabel.IsVisible = false;

                // Offline, the login button is only enabled here, and only when a refresh token
                // and a scope exist from an earlier login. This branch never disables the button.
                if (string.IsNullOrWhiteSpace(appSettings.PersistedSettings.RefreshToken) == false && string.IsNullOrWhiteSpace(ScopeEntry.Text) == false)
                {
                    LoginButton.IsEnabled = true;
                }
            }
        }

        private void ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Runs on every connectivity change while the page is subscribed, toggling between the
            // online and offline layouts.
            ConfigurePage();
        }

        private async Task GetPermissionToLocation()
        {
            try
            {
                // A false check becomes Unknown rather than Denied, so the code then falls through
                // to an explicit request.
                var status = await AppUtils.IsPermissionToLocationGranted() ? PermissionStatus.Granted : PermissionStatus.Unknown;

                if (status != PermissionStatus.Granted)
                {
                    status = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.LocationWhenInUse>();
                }

                // Only Granted reveals the login form. Any other status leaves the retry panel in
                // place.
                if (status == PermissionStatus.Granted)
                {
                    this.LoginBorder.IsVisible = true;
                    this.RetryPermissionBorder.IsVisible = false;
                }
                else if (status != PermissionStatus.Unknown)
                {
                    await NorrovioMessageBox.ShowAsync("Location Access Denied", "Can not continue.  Please try again or manually grant permission via the device Settings application.", "Ok", "Font Awesome 5 Free-Solid-900", "\uF12A", (Color)Application.Current.Resources["AppValidationErrorColor"]);
                }
            }
            catch (Exception ex)
            {
                // Permission errors are logged to the console, local log and telemetry, not
                // rethrown. The page then stays on the retry panel.
                appLogger.Log(ex, null, null, LogTarget.Console | LogTarget.Local | LogTarget.Telemetry, LogTarget.Console | LogTarget.Local | LogTarget.Telemetry, new LogParameter("ExceptionCategory", "Xamarin", LogTarget.Console | LogTarget.Local | LogTarget.Telemetry), new LogParameter("LogEventName", "GetPermissionToLocation", LogTarget.Console | LogTarget.Local | LogTarget.Telemetry), new LogParameter("Method", "AuthorizationPage.GetPermissionToLocation", LogTarget.Console | LogTarget.Local | LogTarget.Telemetry));
            }
        }

        /// <summary>
        /// Returns success or failure together with the method that authenticated the user: "Demo",
        /// "oAuth", "Biometrics" or "PIN". LoginButtonTapped logs this value as the authentication
        /// method.
        /// </summary>
        private async Task<IResponse<string>> LoginAsync()
        {
            IResponse response;

            try
            {
                switch (appSettings.AppMode)
                {
                    case AppMode.Demo:
                        // Demo logins succeed at once, with no network or credential checks.
                        return new Response<string>(ExecutionStatus.Successful, "Demo", null, null);
                    case AppMode.Online:
                        bool isOkToContinue = false;
                        // Stays "oAuth" unless a biometric or PIN check succeeds. For example, if
                        // the refresh succeeds, biometrics fail and the PIN passes, the method
                        // becomes "PIN".
                        string loginMethod = "oAuth";
                        // Set true at the start and cleared only on the online success return at
                        // the end. Offline logins and all failures leave it true.
                        appSettings.IsLoggedInWhileDisconnected = true;
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            // A stored refresh token allows a quick login: refresh the access
                            // token, then confirm the user locally with biometrics, falling back
                            // to the PIN.
                            if (string.IsNullOrWhiteSpace(appSettings.PersistedSettings.RefreshToken) == false)
                            {
                                oAuthService.RefreshToken = appSettings.PersistedSettings.RefreshToken;
                                response = await oAuthService.RefreshAccessTokenAsync();
                                if (response.WasSuccessful())
                                {
                                    // Stores the token as returned after the refresh, and takes
                                    // the current subject as the staff member ID. A null value is
                                    // stored as an empty string.
                                    appSettings.PersistedSettings.RefreshToken = oAuthService.RefreshToken ?? string.Empty;
                                    appSettings.PersistedSettings.CurrentStaffMemberID = oAuthService.CurrentSubject ?? string.Empty;
                                    response = await VerifyUsingBiometrics();
                                    isOkToContinue = response.WasSuccessful();

                                    if (isOkToContinue)
                                    {
                                        loginMethod = "Biometrics";
                                    }
                                    else
                                    {
                                        response = await VerifyUsingSecurityPin();
                                        isOkToContinue = response.WasSuccessful();

                                        if (isOkToContinue)
                                        {
                                            loginMethod = "PIN";
                                        }
                                    }
                                }
                            }

                            // Reached when there is no refresh token, the refresh failed, or both
                            // local checks failed. In each case the full external login is
                            // required.
                            if (isOkToContinue == false)
                            {
                                // Credentials are cleared before the external login and kept here
                                // so they can be restored if the user cancels it or refuses to
                                // wipe another user's data.
                                string prev_currentStaffMemberID = appSettings.PersistedSettings.CurrentStaffMemberID;
                                string prev_currentSecurityPin = appSettings.PersistedSettings.CurrentSecurityPin;
                                string prev_refreshToken = appSettings.PersistedSettings.RefreshToken;

                                appSettings.PersistedSettings.CurrentStaffMemberID = string.Empty;
                                appSettings.PersistedSettings.CurrentSecurityPin = string.Empty;
                                appSettings.PersistedSettings.RefreshToken = string.Empty;

                                appSettings.IsRedirectingOutsideApp = true;
                                // IsRedirectingOutsideApp is true only while the external login
                                // runs. The finally block also clears it if this call throws.
                                bool okToLoginUserDidNotCancel = (await oAuthService.LoginAsync()).WasSuccessful();
                                appSettings.IsRedirectingOutsideApp = false;

                                if (okToLoginUserDidNotCancel)
                                {
                                    // A different subject from the previous non-empty staff ID
                                    // means another user has signed in. That user must agree to
                                    // wipe the previous user's App and System documents before
                                    // continuing.
                                    if (string.IsNullOrEmpty(prev_currentStaffMemberID) == false && prev_currentStaffMemberID != oAuthService.CurrentSubject)
                                    {
                                        if ((await NorrovioDialogBox.ShowAsync("Confirm Deletion of All Local Data?", "Changing user will remove all previous user data including in-progress visit(s)?", "Yes", "No", "Font Awesome 5 Free-Solid-900", "\uF071", (Color)Application.Current.Resources["AppPrimaryColor"])).WasSuccessful())
                                        {
                                            await localDataService.DeleteAllDocumentsAsync(DataSourceType.App);
                                            await localDataService.DeleteAllDocumentsAsync(DataSourceType.System);
                                            appSettings.PersistedSettings.CurrentUserName = null;
                                        }
                                        else
                                        {
                                            // Declining restores the previous credentials and
                                            // fails with no message, so the login label is cleared
                                            // rather than showing an error.
                                            appSettings.PersistedSettings.CurrentStaffMemberID = prev_currentStaffMemberID;
                                            appSettings.PersistedSettings.CurrentSecurityPin = prev_currentSecurityPin;
                                            appSettings.PersistedSettings.RefreshToken = prev_refreshToken;

                                            return new Response<string>(ExecutionStatus.Failed, loginMethod, null, null);
                                        }
                                    }

                                    // The new subject and token are saved only after the
                                    // user-change check has passed or been accepted.
                                    appSettings.PersistedSettings.CurrentStaffMemberID = oAuthService.CurrentSubject;
                                    appSettings.PersistedSettings.RefreshToken = oAuthService.RefreshToken ?? string.Empty;

                                    // A PIN is recorded only when the login returned a refresh
                                    // token, since later quick logins need that token.
                                    if (string.IsNullOrWhiteSpace(appSettings.PersistedSettings.RefreshToken) == false)
                                    {
                                        await RecordUserSecurityPin();
                                    }
                                }
                                else
                                {
                                    appSettings.PersistedSettings.CurrentStaffMemberID = prev_currentStaffMemberID;
                                    appSettings.PersistedSettings.CurrentSecurityPin = prev_currentSecurityPin;
                                    appSettings.PersistedSettings.RefreshToken = prev_refreshToken;

                                    return new Response<string>(ExecutionStatus.Failed, loginMethod, "User Canceled", null);
                                }
                            }

                            // Only the online path that ends here clears the disconnected-login
                            // flag.
                            appSettings.IsLoggedInWhileDisconnected = false;
                            return new Response<string>(ExecutionStatus.Successful, loginMethod, null, null);
                        }
                        else
                        {
                            // Offline, no token refresh is possible. A stored refresh token only
                            // shows that a login happened before, and the user is then verified
                            // locally with biometrics or the PIN.
                            if (string.IsNullOrWhiteSpace(appSettings.PersistedSettings.RefreshToken) == false)
                            {
                                response = await VerifyUsingBiometrics();
                                isOkToContinue = response.WasSuccessful();

                                if (isOkToContinue)
                                {
                                    loginMethod = "Biometrics";
                                }
                                else
                                {
                                    response = await VerifyUsingSecurityPin();
                                    isOkToContinue = response.WasSuccessful();

                                    if (isOkToContinue)
                                    {
                                        loginMethod = "PIN";
                                    }
                                }

                                // On failure, the returned value still carries the last method
                                // tried, which the caller logs.
                                return isOkToContinue ? new Response<string>(ExecutionStatus.Successful, loginMethod, null, null) : new Response<string>(ExecutionStatus.Failed, loginMethod, "Offline and did not verify with biometrics or PIN.", null);
                            }
                            else
                            {
                                return new Response<string>(ExecutionStatus.Failed, loginMethod, "Offline and never previously logged in.", null);
                            }
                        }
                    default:
                        // Reached only if AppMode holds neither Demo nor Online.
                        throw new Exception("Uknown App Mode for Login.");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // Rethrown after being written to the console, so LoginButtonTapped's catch does
                // the logging to telemetry.
                throw;
            }
            finally
            {
                // Runs on every exit path, including early returns and exceptions, so the redirect
                // flag is never left set.
                appSettings.IsRedirectingOutsideApp = false;
            }
        }
        /// <summary>
        /// Log into application in Online mode.
        /// </summary>
        /// <param name="sender">The login button.</param>
        private async void LoginButtonTapped(object sender, EventArgs e)
        {
            // A blank scope never starts a login. Only the error message is shown.
            if (string.IsNullOrWhiteSpace(this.ScopeEntry.Text) == false)
            {
                // Disables the whole page and swaps the button for a busy indicator until the
                // finally block restores them. The disabled page also makes OnAppearing skip
                // ConfigurePage.
                this.IsEnabled = false;
                this.ErrorMessageLabel.Text = null;

                LoginButton.IsVisible = false;
                LoginBusyIndicator.IsBusy = true;

                // Start time for the DurationInSeconds telemetry, formatted with two decimals. For
                // example, 3.456 seconds is logged as "3.46".
                DateTimeOffset startTime = DateTimeOffset.Now;
                try
                {
                    //Check we are changing scope. If so then confirmation on deleting all data.
                    bool okToContinue = true;

                    // A scope change is detected only when a scope was persisted before and
                    // differs from the entry. This comparison is case-sensitive, unlike the
                    // demo-scope check in the constructor.
                    if (string.IsNullOrWhiteSpace(appSettings.PersistedSettings.Scope) == false && appSettings.PersistedSettings.Scope != ScopeEntry.Text)
                    {
                        // Loads saved visits and queued messages only to count them for the
                        // confirmation prompt and to undo the visits.
                        IResponse<System.Collections.Generic.List<EvvVisit>> evvSavedVisitsResponse = await localDataService.GetAllAsync<EvvVisit>(DataSourceType.App, "EvvVisits");
                        IResponse<System.Collections.Generic.List<CareFabricMessage>> messageQueueResponse = await localDataService.GetAllAsync<CareFabricMessage>(DataSourceType.Messages, "Messages.Queued");

                        // The prompt appears only when something would be lost. For example, 2
                        // queued messages and 1 visit give "including 2 queued message(s) and 1
                        // in-progress visit(s)". With neither present, the wipe goes ahead without
                        // asking.
                        if ((messageQueueResponse?.Value?.Count > 0) || (evvSavedVisitsResponse?.Value?.Count > 0))
                        {
                            okToContinue = (await NorrovioDialogBox.ShowAsync("Confirm Deletion of All Local Data?", $"Changing scope will remove all data including {messageQueueResponse?.Value?.Count} queued message(s) and {evvSavedVisitsResponse?.Value?.Count} in-progress visit(s)?", "Yes", "No", "Font Awesome 5 Free-Solid-900", "\uF071", (Color)Application.Current.Resources["AppPrimaryColor"])).WasSuccessful();
                        }

                        if (okToContinue)
                        {
                            // Undo messages for the saved visits are sent before the local stores
                            // are deleted, while the visit list is still in hand. The list may be
                            // null if the load returned no value.
                            await SendUndoEvvVisitMessagesAsync(evvSavedVisitsResponse?.Value);

                            // All three stores and all credentials are cleared, and the access
                            // token is marked as expiring now. The next login therefore runs
                            // against the new scope with nothing from the old one.
                            await localDataService.DeleteAllDocumentsAsync(DataSourceType.App);
                            await localDataService.DeleteAllDocumentsAsync(DataSourceType.Messages);
                            await localDataService.DeleteAllDocumentsAsync(DataSourceType.System);
                            appSettings.PersistedSettings.CurrentStaffMemberID = string.Empty;
                            appSettings.PersistedSettings.CurrentSecurityPin = string.Empty;
                            appSettings.PersistedSettings.RefreshToken = string.Empty;
                            oAuthService.AccessToken = string.Empty;
                            oAuthService.RefreshToken = string.Empty;
                            oAuthService.AccessTokenExpirationDateTime = DateTimeOffset.Now;
                        }
                    }

                    if (okToContinue)
                    {
                        // The SDK scope is set before authenticating, so the login runs against
                        // the scope the user entered.
                        oAuthService.CurrentSdkScope = ScopeEntry.Text;
                        // Keeps OnAppearing and OnDisappearing from redoing setup while LoginAsync
                        // may leave the app for the external login and return.
                        ignoreOnAppearingLogic = true;
                        IResponse<string> response = await LoginAsync();
                        if (response.WasSuccessful())
                        {
                            // The scope entry is disabled offline, so an offline login keeps the
                            // previously persisted scope.
                            if (this.ScopeEntry.IsEnabled)
                            {
                                appSettings.PersistedSettings.Scope = this.ScopeEntry.Text;
                            }

                            appLogger.Log("Login", "Successful", null, null, LogTarget.Local | LogTarget.Telemetry, LogTarget.Telemetry, new LogParameter("DurationInSeconds", (DateTimeOffset.Now - startTime).TotalSeconds.ToString("F2"), LogTarget.Telemetry), new LogParameter("AuthenticationMethod", response.Value, LogTarget.Telemetry), new LogParameter("Method", "AuthorizationPage.LoginButtonTapped", LogTarget.Telemetry), new LogParameter("Status", response.Status.ToString(), LogTarget.Telemetry));

                            // Runs post-login work. Only if it succeeds is the session marked as
                            // logged in and the settings saved.
                            IResponse<object> loginPostResponse = await LoginPostTask();
                            if (loginPostResponse.WasSuccessful())
                            {
                                appSettings.IsLoggedIn = true;
                                appSettings.UserLoggedInStarted = DateTimeOffset.Now;
                                await appSettings.SavePersistedSettingsAsync();

                                // Cleared before leaving, so OnDisappearing unsubscribes the
                                // connectivity handler of this page, which is removed below.
                                ignoreOnAppearingLogic = false;
                                // ShouldShowSyncPage picks the next page: SyncPage (created with
                                // false) or AppointmentsPage. Both slide in from the right.
                                if ((await ShouldShowSyncPage()) == true)
                                {
                                    await Navigation.PushAsync(new SyncPage(false) { PageAnimation = new SlidePageAnimation() { Duration = AnimationDuration.Normal, Subtype = AnimationSubtype.FromRight, Type = AnimationType.Push } }, true);
                                }
                                else
                                {
                                    await Navigation.PushAsync(new AppointmentsPage() { PageAnimation = new SlidePageAnimation() { Duration = AnimationDuration.Normal, Subtype = AnimationSubtype.FromRight, Type = AnimationType.Push } }, true);
                                }

                                // Removes this page from the navigation stack after the push, so
                                // going back cannot return to the login screen.
                                this.Navigation.RemovePage(this);
                            }
                            else
                            {
                                // The user stays on this page and sees the post-login message.
                                // IsLoggedIn is not set.
                                this.ErrorMessageLabel.Text = loginPostResponse?.Message;
                            }
                        }
                        else
                        {
                            this.ErrorMessageLabel.Text = response.Message;
                            // The failure is logged with "oAuth" as the authentication method,
                            // while the method actually tried appears in the message text.
                            appLogger.Log("Login", $"Unsuccessful: {response.Value}", null, null, LogTarget.Local | LogTarget.Telemetry, LogTarget.Telemetry, new LogParameter("AuthenticationMethod", "oAuth", LogTarget.Telemetry), new LogParameter("DurationInSeconds", (DateTimeOffset.Now - startTime).TotalSeconds.ToString("F2"), LogTarget.Telemetry), new LogParameter("ExceptionCategory", "User", LogTarget.Telemetry), new LogParameter("ExecutionStatus", response.Status.ToString(), LogTarget.Telemetry), new LogParameter("LogEventName", "Login", LogTarget.Telemetry), new LogParameter("Method", "AuthorizationPage.LoginButtonTapped", LogTarget.Telemetry));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including one rethrown from LoginAsync, is logged here and
                    // not shown to the user. The finally block then restores the UI.
                    appLogger.Log(ex, null, null, LogTarget.Console | LogTarget.Local | LogTarget.Telemetry, LogTarget.Console | LogTarget.Local | LogTarget.Telemetry, new LogParameter("ExceptionCategory", "oAuth", LogTarget.Telemetry), new LogParameter("LogEventName", "Login", LogTarget.Telemetry), new LogParameter("Method", "AuthorizationPage.LoginButtonTapped", LogTarget.Console | LogTarget.Local | LogTarget.Telemetry));
                }
                finally
                {
                    // Restores the flag and the controls on every exit, so the page can be used
                    // again after a failed or cancelled login.
                    ignoreOnAppearingLogic = false;
                    this.IsEnabled = true;
                    LoginButton.IsVisible = true;
                    LoginBusyIndicator.IsBusy = false;
                }
            }
            else
            {
                this.ErrorMessageLabel.Text = "Must have a scope to continue.";
            }
        }

        #endregion
    }
}
