/*
 * Runs the app's background housekeeping and checks the installed version against the store
 * listing. SystemService subscribes to MessagingCenter messages and starts a one-second timer. Its
 * ticks trigger a log upload and a queued CareFabric message submission each minute, an
 * access-token refresh check every 30 seconds in Online mode, and the auto-logout and
 * past-visit-end checks while the inactivity timer runs. The message handlers share private
 * timestamps and busy flags with the timer, so messages such as StartAutoLogoutTimer and
 * UserInteractionOccurred steer what later ticks do. VersionControlService reads the published
 * version from the Apple or Google store, compares it part by part with AppInfo.VersionString, and
 * can open the store listing.
 */
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Pages;
using Brirevia.Evv.Rigging;
using Brirevia.Essentials.Xam.Events;
using Brirevia.Essentials.Xam.OAuth.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using ConnectivityHelper = Xamarin.Essentials.Connectivity;

namespace Brirevia.Evv.Services
{
    /// <summary>
    /// The constructor starts a timer that keeps repeating and registers MessagingCenter
    /// subscriptions with this instance as subscriber, so each instance keeps ticking and handling
    /// messages; nothing in this class unsubscribes.
    /// </summary>
    public class SystemService
    {
        private readonly IAppLogger appLogger;
        private readonly IAppSettings appSettings;
        /// <summary>
        /// Guards the check-and-set of isCareFabricSubmissionBusy in SubmitCareFabricMessagesAsync;
        /// the flag is cleared outside the lock, in that method's finally block.
        /// </summary>
        private readonly object careFabricSubmissionLock = new object();
        private readonly ILocalDataService localDataService;
        private readonly IOAuthService oAuthService;
        private readonly IRemoteDataService remoteDataService;
        /// <summary>
        /// The timestamp fields start at DateTime's default value, so on the first timer tick each
        /// elapsed-time check passes at once and the matching work runs immediately.
        /// </summary>
        private DateTime cacheLastSentDateTime;
        private DateTime evvVisitEndTimeLastCheckedDateTime;
        /// <summary>
        /// Set by StartAutoLogoutTimer, cleared by StopAutoLogoutTimer, by ForceLogout or by the
        /// timer when it fires the logout; the inactivity check and the past-visit-end check both
        /// run only while it is true.
        /// </summary>
        private bool isAutoLogoutStarted;
        private bool isCareFabricSubmissionBusy;
        /// <summary>
        /// Drops a RefreshAccessTokenIfExpired request that arrives while an earlier refresh is
        /// still awaiting the OAuth service.
        /// </summary>
        private bool isRefreshAccessTokenBusy;
        /// <summary>
        /// Reset on every UserInteractionOccurred message and when the auto-logout timer starts;
        /// the timer measures idle time from it.
        /// </summary>
        private DateTime lastUserInteractionDateTime;
        /// <summary>
        /// Time the timer last sent RefreshAccessTokenIfExpired, used to space those messages 30
        /// seconds apart.
        /// </summary>
        private DateTime sdkoAuthServiceLastCalledDateTime;

        public SystemService(IAppLogger appLogger, IAppSettings appSettings, ILocalDataService localDataService, IOAuthService oAuthService, IRemoteDataService remoteDataService)
        {
            this.appLogger = appLogger;
            this.appSettings = appSettings;
            this.localDataService = localDataService;
            this.oAuthService = oAuthService;
            this.remoteDataService = remoteDataService;

            // Any sender may raise these messages, including the timer below, which sends
            // ForceLogout and RefreshAccessTokenIfExpired to this same instance through
            // MessagingCenter.
            MessagingCenter.Subscribe<object>(this, "ForceLogout", OnForceLogout);
            MessagingCenter.Subscribe<object>(this, "RefreshAccessTokenIfExpired", OnRefreshAccessTokenIfExpired);
            MessagingCenter.Subscribe<object>(this, "StartAutoLogoutTimer", OnStartAutoLogoutTimer);
            MessagingCenter.Subscribe<object>(this, "StopAutoLogoutTimer", OnStopAutoLogoutTimer);
            MessagingCenter.Subscribe<object>(this, "UserInteractionOccurred", OnUserInteraction);
            MessagingCenter.Subscribe<object, PageViewedEventArgs>(this, "XamarinPageViewed", OnPageViewed);

            // Timer work starts enabled; setting ExecuteAppTimerLogic to false pauses every
            // periodic check while the timer keeps ticking.
            ExecuteAppTimerLogic = true;

            // Device.StartTimer calls back on the main thread each second and repeats as long as
            // the callback returns true, which it always does.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (ExecuteAppTimerLogic)
                {
                    // Once a minute, requests a log upload when the Brirevia logger is enabled and
                    // starts a queue submission. For example, a tick at 10:01:00 after a send at
                    // 10:00:00 passes the 1.0-minute test and resets the stamp.
                    if ((DateTime.Now - cacheLastSentDateTime).TotalMinutes >= 1.0)
                    {
                        cacheLastSentDateTime = DateTime.Now;

                        if (appSettings.UseBrireviaLogger)
                        {
                            MessagingCenter.Send<object>(this, "BrireviaLoggerSendLogs");
                        }

                        // Started fire-and-forget so the tick returns at once;
                        // SubmitCareFabricMessagesAsync itself skips the pass if another
                        // submission holds the busy flag or the network, mode or token checks
                        // fail.
                        Task.Factory.StartNew(async () => { await SubmitCareFabricMessagesAsync(); });
                    }

                    // Handle check expired tokens.
                    if (appSettings.AppMode.Equals(AppMode.Online))
                    {
                        // 0.5 minutes is 30 seconds. The refresh is requested through
                        // MessagingCenter, so OnRefreshAccessTokenIfExpired does the work and its
                        // own busy flag drops requests that overlap a running refresh.
                        if ((DateTime.Now - sdkoAuthServiceLastCalledDateTime).TotalMinutes >= 0.5)
                        {
                            sdkoAuthServiceLastCalledDateTime = DateTime.Now;
                            MessagingCenter.Send<object>(this, "RefreshAccessTokenIfExpired");
                        }
                    }

                    // Handle inactivity timers here.
                    if (isAutoLogoutStarted)
                    {
                        // Compares idle minutes with the configured AutoLogoutInMinutes, falling
                        // back to 20 when no current configuration value is available. For
                        // example, with a 15-minute setting and a last interaction at 9:00, the
                        // first tick at or after 9:15 logs out.
                        if ((DateTime.Now - lastUserInteractionDateTime).TotalMinutes >= (appSettings.PersistedSettings.CurrentEvvConfiguration?.AutoLogoutInMinutes ?? 20))
                        {
                            // Cleared before sending ForceLogout so the logout fires once, and the
                            // past-visit-end check below is skipped on the same tick.
                            isAutoLogoutStarted = false;
                            MessagingCenter.Send<object>(this, "ForceLogout");
                        }
                    }

                    if (isAutoLogoutStarted)
                    {
                        // Runs only when a notification threshold is configured, and at most every
                        // 30 seconds; DisplayClockOutVisual is sent on every such check that finds
                        // the current visit past its end, so it repeats while that stays true.
                        if (appSettings?.PersistedSettings?.CurrentEvvConfiguration?.NotifyWhenPastScheduledEndDateInMinutes != null)
                        {
                            if ((DateTime.Now - evvVisitEndTimeLastCheckedDateTime).TotalMinutes >= 0.5)
                            {
                                evvVisitEndTimeLastCheckedDateTime = DateTime.Now;
                                if (AppUtils.IsCurrentEvvVisitPastEndDate(appSettings?.PersistedSettings?.CurrentEvvConfiguration?.NotifyWhenPastScheduledEndDateInMinutes, localDataService))
                                {
                                    MessagingCenter.Send<object>(this, "DisplayClockOutVisual");
                                }
                            }
                        }
                    }
                }

                return true;
            });
        }

        #region = Properties =
        /// <summary>
        /// Read on each timer tick; false pauses the periodic work without stopping the timer.
        /// </summary>
        public bool ExecuteAppTimerLogic { get; set; }
        #endregion

        #region = Methods =

        /// <summary>
        /// Removing the handler first means repeated calls with true never attach it twice, and a
        /// call with false leaves it detached.
        /// </summary>
        public void SetListenForConnectivityChanges(bool isEnabled)
        {
            ConnectivityHelper.ConnectivityChanged -= Connectivity_ConnectivityChanged;

            if (isEnabled)
            {
                ConnectivityHelper.ConnectivityChanged += Connectivity_ConnectivityChanged;
            }
        }

        /// <summary>
        /// Polls once a second until any running submission clears its busy flag, then runs a pass
        /// of its own so that messages queued meanwhile are sent too. That pass still does nothing
        /// if the network, mode or token checks fail, or if another caller claims the flag first.
        /// </summary>
        public async Task WaitForSubmitCareFabricMessagesCompletedAsync()
        {
            if (isCareFabricSubmissionBusy)
            {
                while (isCareFabricSubmissionBusy)
                {
                    await Task.Delay(1000);
                }
            }

            await SubmitCareFabricMessagesAsync();
        }

        /// <summary>
        /// Submits any queued CareFabric messages.
        /// </summary>
        /// <returns>A task that represents asynchronous operation.</returns>
        public async Task SubmitCareFabricMessagesAsync()
        {
            bool didRunSuccessfully;

            // Submission needs internet access, Online mode and a non-blank, unexpired access
            // token; if any check fails the method returns without touching the queue or the busy
            // flag.
            if (ConnectivityHelper.NetworkAccess.Equals(NetworkAccess.Internet))
            {
                if (appSettings.AppMode.Equals(AppMode.Online))
                {
                    if (!string.IsNullOrWhiteSpace(oAuthService.AccessToken))
                    {
                        if (!oAuthService.HasAccessTokenExpired())
                        {
                            // Checking and claiming the busy flag is one step, so a timer pass and a
                            // connectivity change arriving together cannot both send the queue.
                            bool isSubmissionClaimed;
                            lock (careFabricSubmissionLock)
                            {
                                isSubmissionClaimed = !isCareFabricSubmissionBusy;
                                isCareFabricSubmissionBusy = true;
                            }

                            // A caller that loses the claim returns at once without waiting;
                            // WaitForSubmitCareFabricMessagesCompletedAsync is the method here
                            // that waits for a running pass.
                            if (isSubmissionClaimed)
                            {
                                // startTime feeds the DurationInSeconds log parameter of both the
                                // outcome entry and the exception entry.
                                var startTime = DateTime.Now;

                                try
                                {
                                    // The busy flag, claimed above, is cleared in finally, so an
                                    // exception never leaves submission blocked for later calls.
                                    didRunSuccessfully = false;

                                    // Reads every message in Messages.Queued; a failed read or an
                                    // empty queue ends the pass with no QueuedMessagesTransmitted
                                    // message and no log entry.
                                    var queuedMessagesResponse = await localDataService.GetAllAsync<CareFabricMessage>(DataSourceType.Messages, "Messages.Queued");

                                    if (queuedMessagesResponse.WasSuccessful())
                                    {
                                        if (queuedMessagesResponse.Value?.Count > 0)
                                        {
                                            // Oldest first by CreatedDateTime. The loop stops at
                                            // the first message that is not sent successfully, so
                                            // within a pass no message is sent after one that
                                            // failed; the rest wait for a later pass.
                                            foreach (var careFabricMessage in queuedMessagesResponse.Value.OrderBy(o => o.CreatedDateTime)) // Send all pending messages.
                                            {
                                                // Reset per message so the flag, and the logged
                                                // outcome, describe only the message just attempted;
                                                // it stays false if connectivity is lost before the
                                                // send, which also stops the loop.
                                                didRunSuccessfully = false;

                                                // Run on a separate thread.
                                                await Task.Run(async () =>
                                                {
                                                    // Rechecked per message, since connectivity can drop
                                                    // while a batch is being sent.
                                                    if (ConnectivityHelper.NetworkAccess.Equals(NetworkAccess.Internet))
                                                    {
                                                        var submitMessageResponse = await remoteDataService.SubmitMessageAsync(careFabricMessage);

                                                        // Transmission time, status and message are recorded
                                                        // on the item whether the send succeeded or not.
                                                        careFabricMessage.LastTransmittedDateTime = DateTimeOffset.Now;
                                                        careFabricMessage.LastTransmittedStatus = submitMessageResponse.GetFullStatus();
                                                        careFabricMessage.LastTransmittedStatusMessage = submitMessageResponse.GetFullMessage();

                                                        // On success the message moves from the queue to
                                                        // Messages.Submitted. Saving it as submitted before
                                                        // deleting it from the queue means an exception
                                                        // between the two leaves it in both collections
                                                        // rather than in neither.
                                                        if (careFabricMessage.LastTransmittedStatus.Equals(ExecutionStatus.Successful))
                                                        {
                                                            // Mark TransmittedDate on any Details document.
                                                            var detailsResponse = await localDataService.GetAsync<VisitSubmissionDetails>(DataSourceType.Messages, "Messages.Details", careFabricMessage.MessageID.ToString());

                                                            // A missing Details document is not an error; the
                                                            // message is still moved to Submitted.
                                                            if (detailsResponse.WasSuccessful() && detailsResponse.Value != null)
                                                            {
                                                                detailsResponse.Value.TransmittedDate = DateTimeOffset.Now;
                                                                await localDataService.UpsertAsync<VisitSubmissionDetails>(DataSourceType.Messages, "Messages.Details", detailsResponse.Value, careFabricMessage.MessageID.ToString());
                                                            }

                                                            // Remove Json prior to final save.
                                                            careFabricMessage.Json = null;

                                                            // Persist them.
                                                            await localDataService.UpsertAsync<CareFabricMessage>(DataSourceType.Messages, "Messages.Submitted", careFabricMessage, careFabricMessage.MessageID.ToString());

                                                            // Delete it from the queue.
                                                            await localDataService.DeleteAsync(DataSourceType.Messages, "Messages.Queued", careFabricMessage.MessageID.ToString());

                                                            didRunSuccessfully = true;
                                                        }
                                                        else
                                                        {
                                                            // On failure the message is written back to
                                                            // Messages.Queued under the same MessageID with its
                                                            // new transmission status, so it stays queued for a
                                                            // later pass.
                                                            await localDataService.UpsertAsync<CareFabricMessage>(DataSourceType.Messages, "Messages.Queued", careFabricMessage, careFabricMessage.MessageID.ToString());
                                                        }
                                                    }
                                                });

                                                if (!didRunSuccessfully)
                                                {
                                                    break;
                                                }
                                            }

                                            // Send when done with the batch, rather than for each individual message.
                                            MessagingCenter.Send<object>(this, "QueuedMessagesTransmitted");

                                            // Log success or error.
                                            appLogger.Log("QueuedMessagesTransmitted", didRunSuccessfully ? "Successful" : "Unsuccessful",
                                                logParameters: new[]
                                                {
                                                    new LogParameter("DurationInSeconds", (DateTime.Now - startTime).TotalSeconds.ToString("F2"), LogTarget.Proxy),
                                                    new LogParameter("Method", "SystemService.SubmitCareFabricMessagesAsync", LogTarget.Proxy)
                                                });
                                        }
                                    }
                                }
                                catch (Exception exception)
                                {
                                    // Any exception, from a storage call or a send, ends the whole
                                    // pass; messages not yet deleted from the queue remain there
                                    // for the next pass.
                                    appLogger.Log(exception,
                                        logParameters: new[]
                                        {
                                            new LogParameter("DurationInSeconds", (DateTime.Now - startTime).TotalSeconds.ToString("F2"), LogTarget.Proxy),
                                            new LogParameter("ExceptionCategory", "Proxy", LogTarget.Error),
                                            new LogParameter("Method", "SystemService.SubmitCareFabricMessagesAsync", LogTarget.Proxy)
                                        });
                                }
                                finally
                                {
                                    isCareFabricSubmissionBusy = false;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region = Event Handlers =
        /// <summary>
        /// Connectivity changed event handler.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="args">The event arguments.</param>
        async void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs args)
        {
            // Acts only when the new state is full internet access. The busy check here merely
            // skips an obvious overlap; the locked claim inside SubmitCareFabricMessagesAsync
            // decides whether the pass runs.
            if (args.NetworkAccess.Equals(NetworkAccess.Internet))
            {
                if (!isCareFabricSubmissionBusy)
                {
                    await SubmitCareFabricMessagesAsync();
                }
            }
        }

        /// <summary>
        /// Ends the session: stops the inactivity timer, logs how long the user was logged in when
        /// a start time is recorded, clears the login state, and returns the UI to AppLaunchPage.
        /// </summary>
        void OnForceLogout(object sender)
        {
            try
            {
                isAutoLogoutStarted = false;

                // Log session end.
                if (appSettings.UserLoggedInStarted != null)
                {
                    // Duration runs from UserLoggedInStarted to now; a session started 90 seconds
                    // earlier logs 90.00.
                    appLogger.Log("AppInUseWhileUserLoggedIn", "OnForceLogout", logParameters: new[]
                            {
                                new LogParameter("DurationInSeconds", (DateTimeOffset.Now - appSettings.UserLoggedInStarted.Value).TotalSeconds.ToString("F2"), LogTarget.Proxy)
                            });
                }

                // Reset variables.
                appSettings.IsLoggedIn = false;
                appSettings.UserLoggedInStarted = null;

                // Return to app launch page.
                var page = Application.Current.MainPage;
                // Navigation happens only when the main page is an AnimationNavigationPage;
                // otherwise the login state is still cleared but the page stays as it is.
                if (page is FormsControls.Base.AnimationNavigationPage navigationPage)
                {
                    // Page changes run on the main thread; the stack is popped to its root before
                    // MainPage is replaced with a new AppLaunchPage.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await navigationPage.PopToRootAsync(true);

                        Application.Current.MainPage = new AppLaunchPage();
                    });
                }
            }
            catch (Exception exception)
            {
                // Exceptions are written to the console and rethrown unchanged.
                Console.WriteLine(exception);
                throw;
            }
        }

        /// <summary>
        /// Page viewed event handler.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="args">The event arguments.</param>
        void OnPageViewed(object sender, PageViewedEventArgs args)
        {
            // DurationInSeconds comes first, then any parameters the page supplied; the event name
            // is "View" followed by the page name, so PageName Schedule logs ViewSchedule.
            var logParameters = new List<LogParameter>
            {
                new LogParameter("DurationInSeconds", args.DurationInSeconds.ToString("F2"), LogTarget.Proxy)
            };

            if (args.LogParameters?.Count > 0)
            {
                logParameters.AddRange(args.LogParameters);
            }

            appLogger.Log("View" + args.PageName, args.Description, logParameters: logParameters.ToArray());
        }

        /// <summary>
        /// Refreshes the OAuth access token on request, normally from the timer's 30-second
        /// message. Requests are dropped while a refresh is in progress, failures are logged rather
        /// than rethrown, and the busy flag is cleared in finally.
        /// </summary>
        async void OnRefreshAccessTokenIfExpired(object sender)
        {
            if (!isRefreshAccessTokenBusy)
            {
                isRefreshAccessTokenBusy = true;

                try
                {
                    if (ConnectivityHelper.NetworkAccess.Equals(NetworkAccess.Internet))
                    {
                        if (appSettings.AppMode.Equals(AppMode.Online))
                        {
                            // A refresh is attempted only when the access token has expired
                            // while the refresh token, which must be present, has not. The new
                            // refresh token is persisted, or an empty string if the service
                            // returns null.
                            if (oAuthService.HasAccessTokenExpired() && !oAuthService.HasRefreshTokenExpired())
                            {
                                if (!string.IsNullOrWhiteSpace(oAuthService.RefreshToken))
                                {
                                    await oAuthService.RefreshAccessTokenAsync();

                                    appSettings.PersistedSettings.RefreshToken = oAuthService.RefreshToken ?? string.Empty;
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    appLogger.Log(exception,
                        logParameters: new[]
                        {
                            new LogParameter("ExceptionCategory", "oAuth", LogTarget.Error),
                            new LogParameter("Method", "SystemService.OnRefreshAccessTokenIfExpired", LogTarget.Proxy)
                        });
                }
                finally
                {
                    isRefreshAccessTokenBusy = false;
                }
            }
        }

        /// <summary>
        /// Stamps the interaction time before starting, so the idle countdown runs from now rather
        /// than from an earlier interaction.
        /// </summary>
        void OnStartAutoLogoutTimer(object sender)
        {
            lastUserInteractionDateTime = DateTime.Now;
            isAutoLogoutStarted = true;
        }

        void OnStopAutoLogoutTimer(object sender)
        {
            isAutoLogoutStarted = false;
        }

        /// <summary>
        /// Only stamps the time; it affects nothing unless the auto-logout timer is started.
        /// </summary>
        void OnUserInteraction(object sender)
        {
            lastUserInteractionDateTime = DateTime.Now;
        }
        #endregion
    }

    /// <summary>
    /// Looks up the version of this app published in the platform's store, compares it with the
    /// installed version, and opens the store listing.
    /// </summary>
    public class VersionControlService
    {
        private readonly ISerializer serializer;

        public VersionControlService(ISerializer serializer)
        {
            this.serializer = serializer;
        }

        #region = Methods =
        /// <summary>
        /// Gets the application version number currently published on the Apple App Store.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public async Task<Response<string>> GetAppleAppStoreVersionNumberAsync()
        {
            try
            {
                // Queries the iTunes lookup endpoint by AppInfo.PackageName and takes the Version
                // of the first result; an empty body, no results or any exception gives an
                // Unsuccessful response with a null value.
                using (var http = new System.Net.Http.HttpClient())
                {
                    var response = await http.GetAsync("https://itunes.apple.com/lookup?bundleId=" + AppInfo.PackageName);
                    // A null Content is handled like an empty body.
                    var result = response.Content == null ? null : await response.Content.ReadAsStringAsync();

                    if (!string.IsNullOrEmpty(result))
                    {
                        var results = serializer.ToObjectFromJson<AppleAppStoreData>(result);
                        if (results?.Results?.Count > 0)
                        {
                            return new Response<string>(ExecutionStatus.Successful, results.Results[0].Version);
                        }
                    }

                    return new Response<string>(ExecutionStatus.Unsuccessful, null, "No results returned from itunes.");
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                return new Response<string>(ExecutionStatus.Unsuccessful, null, exception.Message);
            }
        }

        /// <summary>
        /// Gets the application version number currently published on Google Play.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public async Task<Response<string>> GetGooglePlayVersionNumberAsync()
        {
            try
            {
                using (var http = new System.Net.Http.HttpClient())
                {
                    var response = await http.GetAsync("https://play.google.com/store/apps/details?id=" + AppInfo.PackageName);
                    var result = response.Content == null ? null : await response.Content.ReadAsStringAsync();

                    if (!string.IsNullOrEmpty(result))
                    {
                        // Takes the first match in the page HTML that follows the marker in the
                        // pattern and precedes a closing span: one to three digits, a dot, one to
                        // three digits, then an optional dot and up to three digits, such as
                        // 2.14.3. No match gives an Unsuccessful response.
                        var regex = new System.Text.RegularExpressions.Regex(@"(?<=""htlgb"">)(\d{1,3}\.\d{1,3}\.{0,1}\d{0,3})(?=<\/span>)", System.Text.RegularExpressions.RegexOptions.Compiled);
                        var match = regex.Match(result);

                        if (!string.IsNullOrWhiteSpace(match.Value))
                        {
                            return new Response<string>(ExecutionStatus.Successful, match.Value);
                        }
                    }

                    return new Response<string>(ExecutionStatus.Unsuccessful, null, "No results returned from google.");
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                return new Response<string>(ExecutionStatus.Unsuccessful, null, exception.Message);
            }
        }

        public async Task<Response<string>> GetStoreAppVersionNumberAsync()
        {
            // iOS uses the App Store lookup; every other platform, not only Android, uses the
            // Google Play page.
            return DeviceInfo.Platform.Equals(DevicePlatform.iOS) ? await GetAppleAppStoreVersionNumberAsync() : await GetGooglePlayVersionNumberAsync();
        }

        /// <summary>
        /// Value is true when the store version is not greater than the installed
        /// AppInfo.VersionString. A failed store lookup passes its status and message through, with
        /// Value false.
        /// </summary>
        public async Task<Response<bool>> IsThisAppTheLatestVersion()
        {
            try
            {
                var response = await GetStoreAppVersionNumberAsync();
                if (!response.WasSuccessful())
                {
                    return new Response<bool>(response.Status, false, response.Message);
                }

                return new Response<bool>(ExecutionStatus.Successful, !IsGreaterVersionNumber(AppInfo.VersionString, response.Value));
            }
            catch (Exception exception)
            {
                return new Response<bool>(ExecutionStatus.Unsuccessful, false, exception.Message);
            }
        }

        /// <summary>
        /// Repeats the iTunes lookup to get the listing's TrackViewUrl and opens it. The response
        /// is Successful once the open is attempted, since the result of TryOpenAsync is not
        /// examined.
        /// </summary>
        public async Task<Response> LaunchAppleAppStoreAsync()
        {
            try
            {
                using (var http = new System.Net.Http.HttpClient())
                {
                    var response = await http.GetAsync("https://itunes.apple.com/lookup?bundleId=" + AppInfo.PackageName);
                    var result = response.Content == null ? null : await response.Content.ReadAsStringAsync();

                    if (!string.IsNullOrEmpty(result))
                    {
                        var results = serializer.ToObjectFromJson<AppleAppStoreData>(result);
                        if (results?.Results?.Count > 0)
                        {
                            await Launcher.TryOpenAsync(results.Results[0].TrackViewUrl);

                            return new Response(ExecutionStatus.Successful);
                        }
                    }

                    return new Response(ExecutionStatus.Unsuccessful, "No results returned from itunes.");
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                return new Response(ExecutionStatus.Unsuccessful, exception.Message);
            }
        }

        /// <summary>
        /// Opens the Google Play details page built from the package name; only an exception gives
        /// Unsuccessful.
        /// </summary>
        public async Task<Response> LaunchGooglePlayAsync()
        {
            try
            {
                await Launcher.TryOpenAsync("https://play.google.com/store/apps/details?id=" + AppInfo.PackageName);

                return new Response(ExecutionStatus.Successful);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                return new Response(ExecutionStatus.Unsuccessful, exception.Message);
            }
        }

        public async Task<Response> LaunchStoreAsync()
        {
            return DeviceInfo.Platform.Equals(DevicePlatform.iOS) ? await LaunchAppleAppStoreAsync() : await LaunchGooglePlayAsync();
        }

        /// <summary>
        /// Compares dot-separated numeric parts left to right, treating missing or unparsable parts
        /// as 0. Current 1.2.10 and new 1.3 give 1=1, then 3&gt;2, so true; 1.2 against 1.2.0 ties
        /// on every part and gives false. A blank argument gives true, which makes
        /// IsThisAppTheLatestVersion report false.
        /// </summary>
        private bool IsGreaterVersionNumber(string currentVersionNumber, string newVersionNumber)
        {
            if (string.IsNullOrWhiteSpace(currentVersionNumber) || string.IsNullOrWhiteSpace(newVersionNumber))
            {
                return true;
            }

            var currentParts = currentVersionNumber.Split('.');
            var newParts = newVersionNumber.Split('.');

            for (int i = 0, n = Math.Max(currentParts.Length, newParts.Length); i < n; i++)
            {
                int newPart = 0, currentPart = 0;

                if (i < newParts.Length)
                {
                    int.TryParse(newParts[i], out newPart);
                }

                if (i < currentParts.Length)
                {
                    int.TryParse(currentParts[i], out currentPart);
                }

                if (newPart > currentPart)
                {
                    return true;
                }

                if (newPart < currentPart)
                {
                    return false;
                }
            }

            return false;
        }
        #endregion
    }
}
