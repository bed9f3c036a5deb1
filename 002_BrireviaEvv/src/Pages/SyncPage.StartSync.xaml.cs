/*
 * Runs a full data sync from the sync page and then either moves on to the appointments page or
 * shows the options again. StartSync swaps the options panel for a processing panel and runs the
 * steps in a fixed order: queue undo messages for saved visits, purge, appointments and schedule,
 * validation criteria, clients, client tasks, optional client images, then logging. The doRefresh
 * field is shared state that StartSync sets true at the start; each step, and each per-client
 * image task, checks it before running, so clearing it stops any later work from starting. Every
 * step returns SynchronizationStepResult entries, which are gathered into one
 * SynchronizationDetails. Its WasSuccessful value picks the outcome path, and the finally block
 * stores it on every run. The auto-logout timer is stopped at the start and restarted in the
 * finally block.
 */
using FormsControls.Base;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Enumerations;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Events;
using Brirevia.Essentials.Xam.Extended.Rigging;
using Brirevia.Essentials.Xam.Extended.Visuals;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Environment = System.Environment;

namespace Brirevia.Evv.Pages
{
    public partial class SyncPage : AnimationPage
    {
        private async Task StartSync()
        {
            // When the configuration turns off client image sync, the image checkbox is cleared
            // before the step count is worked out. That skips the image step and makes the count
            // 7.
            if (appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsClientImageSyncDisabled == true)
            {
                RefreshImagesCheckBox.IsChecked = false;
            }

            // The matching StartAutoLogoutTimer message is sent from the finally block, so the
            // timer restarts on success, failure and exception alike.
            MessagingCenter.Send<object>(this, "StopAutoLogoutTimer");
            // Every step below checks this flag, so it must be true before the first step or
            // nothing runs.
            doRefresh = true;

            // The processing panel is made visible at zero opacity first so it can fade in after
            // the options panel fades out. Once it shows, the page is turned back on so Cancel
            // Sync, the only control on it, can be tapped; a disabled page takes no touches.
            ProcessingBorder.Opacity = 0;
            ProcessingBorder.IsVisible = true;
            await OptionsBorder.FadeTo(0);
            OptionsBorder.IsVisible = false;
            await ProcessingBorder.FadeTo(1);
            CancelSyncButton.IsVisible = true;
            IsEnabled = true;

            // The counter counts labelled stages, not calls. Undo, purge, appointments with
            // schedule, validation, clients, tasks and final logging make 7, and images make 8.
            // Without images the label goes (0/7), (1/7) and so on up to (7/7) at the logging
            // stage.
            int numberOfSteps = RefreshImagesCheckBox.IsChecked == true ? 8 : 7;
            int stepNumber = 0;
            SyncStatusLabel.Text = $"({stepNumber}/{numberOfSteps})";

            var syncDetails = new SynchronizationDetails
            {
                RunDate = DateTimeOffset.Now,
                StepResults = new List<SynchronizationStepResult>()
            };
            try
            {
                // Each stage checks doRefresh again, so clearing it while an await is pending lets
                // the current stage finish but starts no later stage.
                if (doRefresh)
                {
                    SyncStatusLabel.Text = $"({++stepNumber}/{numberOfSteps})";
                    syncDetails.StepResults.Add(await SendUndoEvvVisitMessage());
                }

                if (doRefresh)
                {
                    SyncStatusLabel.Text = $"({++stepNumber}/{numberOfSteps})";
                    syncDetails.StepResults.Add(await Purge());
                }

                if (doRefresh)
                {
                    SyncStatusLabel.Text = $"({++stepNumber}/{numberOfSteps})";
                    // Appointments and upcoming schedule share one counter tick, so together they
                    // count as a single stage.
                    syncDetails.StepResults.AddRange(await SynchronizeAppointmentsAsync());
                    syncDetails.StepResults.AddRange(await SynchronizeUpcomingScheduleAsync());
                }

                if (doRefresh)
                {
                    SyncStatusLabel.Text = $"({++stepNumber}/{numberOfSteps})";
                    syncDetails.StepResults.AddRange(await SyncValidationCriterias());
                }

                if (doRefresh)
                {
                    SyncStatusLabel.Text = $"({++stepNumber}/{numberOfSteps})";
                    syncDetails.StepResults.AddRange(await SyncClients());
                }

                if (doRefresh)
                {
                    SyncStatusLabel.Text = $"({++stepNumber}/{numberOfSteps})";
                    syncDetails.StepResults.AddRange(await SyncMobileClientTasks());
                }

                // The checkbox is read again here rather than taken from the count above, so the
                // image step runs only if it is still checked at this point.
                if (doRefresh && RefreshImagesCheckBox.IsChecked == true)
                {
                    SyncStatusLabel.Text = $"({++stepNumber}/{numberOfSteps})";
                    syncDetails.StepResults.AddRange(await SyncClientImages());
                }

                // The final stage only logs the result. The duration is the sum of every step's
                // ProcessTimeSpan ticks, not wall-clock time. Steps of 1.5 s and 2.25 s give
                // "3.75" with the F2 format.
                if (doRefresh)
                {
                    SyncStatusLabel.Text = $"({++stepNumber}/{numberOfSteps})";
                    if (syncDetails.WasSuccessful)
                    {
                        // A successful run is logged as a named event with duration and method
                        // parameters.
                        appLogger.Log("SyncPerformed",
                            nameof(ExecutionStatus.Successful),
                            null,
                            null,
                            LogTarget.BugSense,
                            LogTarget.Xamarin,
                            new LogParameter("DurationInSeconds", new TimeSpan(syncDetails.StepResults.Sum(s => s.ProcessTimeSpan.Ticks)).TotalSeconds.ToString("F2"),
                                LogTarget.Xamarin),
                            new LogParameter("Method",
                                $"{nameof(SyncPage)}.{nameof(StartSync)}", LogTarget.Xamarin));
                    }
                    else
                    {
                        // A failed run is logged as an exception that wraps the details'
                        // Description, with the category and event name as parameters.
                        appLogger.Log(new Exception($"Sync Error: {syncDetails.Description}"),
                            null,
                            null,
                            LogTarget.None,
                            LogTarget.None,
                            new LogParameter("DurationInSeconds", new TimeSpan(syncDetails.StepResults.Sum(s => s.ProcessTimeSpan.Ticks)).TotalSeconds.ToString("F2"),
                                LogTarget.Xamarin),
                            new LogParameter("ExceptionCategory", "CareFabric", LogTarget.Xamarin),
                            new LogParameter("LogEventName", "SyncPerformed", LogTarget.Xamarin),
                            new LogParameter("Method",
                                $"{nameof(SyncPage)}.{nameof(StartSync)}", LogTarget.None));
                    }
                }

                // The count check and navigation happen only when the run succeeded and doRefresh
                // is still set.
                if (doRefresh && syncDetails.WasSuccessful)
                {
                    var itemCountsResponse = await localDataService.GetCollectionCountsAsync(DataSourceType.App);
                    // A null response, a null dictionary or a missing key each count as 0 here,
                    // and so does the appointment count below.
                    var clientCount = itemCountsResponse?.Value?.ContainsKey("ClientSummaries") == true ? itemCountsResponse.Value["ClientSummaries"] : 0;
                    var apptsCount = itemCountsResponse?.Value?.ContainsKey("MobileAppointments") == true ? itemCountsResponse.Value["MobileAppointments"] : 0;

                    // If either count is zero a warning is shown with the counts and environment
                    // details, but navigation still goes ahead after the dialog.
                    if (clientCount == 0 || apptsCount == 0)
                    {
                        // Both dialogs in this method build the same environment section: app
                        // mode, environment, scope, staff member ID and user name.
                        var details = ExtendedUtils.GenerateSystemDetailsData();
                        details.Add("Environment", new List<KeyValuePair<string, string>>()
                        {
                            new KeyValuePair<string, string>("AppMode", appSettings.AppMode.ToString()),
                            new KeyValuePair<string, string>("CareFabric Environment", appSettings.CurrentCareFabricEnvironmentSettings.Environment.ToString()),
                            new KeyValuePair<string, string>("SDK Scope", appSettings.PersistedSettings.Scope),
                            new KeyValuePair<string, string>("Staff Member ID", appSettings.PersistedSettings.CurrentStaffMemberID),
                            new KeyValuePair<string, string>("User Name", appSettings.PersistedSettings.CurrentUserName)
                        });

                        var dialogDescription = $"# of Clients Returned: {clientCount}{Environment.NewLine}" +
                                               $"# of Appointments Returned: {apptsCount}{Environment.NewLine}" +
                                               $"{Environment.NewLine}" +
                                               $"{details.ToFormattedString()}";

                        await NorrovioDetailsMessageBox.ShowAsync("Warning",
                            $"No appointments/clients returned from EHR. Please check within the EHR and try again.",
                            dialogDescription,
                            "Ok", null, null, null, true, true, true);
                    }

                    // The appointments page slides up from the bottom. The sync page is then
                    // removed from the stack, so going back does not return to it.
                    await Navigation.PushAsync(
                        new AppointmentsPage()
                        {
                            PageAnimation = new SlidePageAnimation
                            {
                                Duration = AnimationDuration.XShort,
                                Subtype = AnimationSubtype.FromBottom,
                                Type = AnimationType.Push
                            }
                        }, true);

                    Navigation.RemovePage(this);

                    // The elapsed time covers the whole page visit up to this point.
                    MessagingCenter.Send<object, PageViewedEventArgs>(this,
                        "XamarinPageViewed",
                        new PageViewedEventArgs(GetType().Name,
                            nameof(ExecutionStatus.Successful),
                            (DateTimeOffset.Now - startTime).TotalSeconds,
                            null));
                }
            }
            catch (Exception exception)
            {
                // The exception becomes a failed step with zero duration that carries the
                // exception message. This puts the error into the stored details and into the
                // logged duration sum.
                syncDetails.StepResults.Add(new SynchronizationStepResult(
                    "Exception Occurred",
                    new TimeSpan(0),
                    false,
                    exception.Message));

                // The logged duration covers only the steps that finished before the exception;
                // the added step adds nothing to it.
                appLogger.Log(exception,
                    null,
                    null,
                    LogTarget.None,
                    LogTarget.None,
                    new LogParameter("DurationInSeconds", new TimeSpan(syncDetails.StepResults.Sum(s => s.ProcessTimeSpan.Ticks)).TotalSeconds.ToString("F2"),
                        LogTarget.Xamarin),
                    new LogParameter("ExceptionCategory", "CareFabric", LogTarget.Xamarin),
                    new LogParameter("LogEventName", "SyncPerformed", LogTarget.Xamarin),
                    new LogParameter("Method",
                        $"{nameof(SyncPage)}.{nameof(StartSync)}", LogTarget.None));
            }
            finally
            {
                // The details are written whatever the outcome, always with the same collection
                // and id, so every run writes to the same record.
                await localDataService.UpsertAsync(DataSourceType.System,
                    "FullSyncDetails",
                    syncDetails,
                    "FullSyncDetails01");

                MessagingCenter.Send<object>(this, "StartAutoLogoutTimer");

                //Allow the user to initiate another sync
                if (doRefresh)
                {
                    OptionsBorder.Opacity = 0;
                    OptionsBorder.IsVisible = true;
                    await ProcessingBorder.FadeTo(0);
                    ProcessingBorder.IsVisible = false;
                    await OptionsBorder.FadeTo(1);
                    doRefresh = false;
                }

                // On failure the error dialog shows the details' Description above the same system
                // and environment section.
                if (!syncDetails.WasSuccessful)
                {
                    var details = ExtendedUtils.GenerateSystemDetailsData();
                    details.Add("Environment", new List<KeyValuePair<string, string>>()
                    {
                        new KeyValuePair<string, string>("AppMode", appSettings.AppMode.ToString()),
                        new KeyValuePair<string, string>("CareFabric Environment", appSettings.CurrentCareFabricEnvironmentSettings.Environment.ToString()),
                        new KeyValuePair<string, string>("SDK Scope", appSettings.PersistedSettings.Scope),
                        new KeyValuePair<string, string>("Staff Member ID", appSettings.PersistedSettings.CurrentStaffMemberID),
                        new KeyValuePair<string, string>("User Name", appSettings.PersistedSettings.CurrentUserName)
                    });

                    var dialogDescription = $"{syncDetails.Description}{Environment.NewLine}{Environment.NewLine}{details.ToFormattedString()}";
                    await NorrovioDetailsMessageBox.ShowAsync("Error",
                        $"Error running the sync process. Please ensure the device has internet access and try again.",
                        dialogDescription,
                        "Ok", null, null, null, true, true, true);
                }

                // The page is re-enabled on every exit path, so the options can be used again.
                IsEnabled = true;
            }
        }

        /// <summary>
        /// For each visit saved locally under "EvvVisits", queues an UndoEvvVisit message, waits
        /// for the queued messages to be submitted, and then deletes the local visit. The returned
        /// result's success depends only on the local read. Problems with a single visit are not
        /// recorded in it.
        /// </summary>
        private async Task<SynchronizationStepResult> SendUndoEvvVisitMessage()
        {
            var start = DateTimeOffset.Now;
            var evvSavedVisitsResponse = await localDataService.GetAllAsync<EvvVisit>(DataSourceType.App,
                "EvvVisits");
            // A null response or an empty list skips the loop, and a result is still returned.
            if (evvSavedVisitsResponse?.Value?.Count > 0)
            {
                foreach (var evvVisit in evvSavedVisitsResponse.Value)
                {
                    var undoStartTime = DateTimeOffset.Now;
                    GpsCoordinates gpsCoordinates = null;
                    // GPS is attempted only with internet access. The last known location can be
                    // null, so the payload may carry no coordinates.
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        var currentLocationPoint = await Geolocation.GetLastKnownLocationAsync();
                        if (currentLocationPoint != null)
                        {
                            gpsCoordinates = new GpsCoordinates
                            {
                                Latitude = currentLocationPoint.Latitude, Longitude = currentLocationPoint.Longitude
                            };
                        }
                    }

                    // The undo payload holds the current time as an SDK UTC string, the
                    // coordinates if any, and the full saved visit.
                    var undoEvvVisitInputPayload = new UndoEvvVisitInputPayload
                    {
                        UndoDate = DateTimeOffset.Now.ToSdkUtcString(false),
                        UndoGpsCoordinates = gpsCoordinates,
                        EvvVisit = evvVisit
                    };

                    var careFabricMessage = new CareFabricMessage
                    {
                        CreatedDateTime = DateTimeOffset.Now,
                        Description = evvVisit.ClientID?.ID + Environment.NewLine + evvVisit.AppointmentID?.ID,
                        MessageID = Guid.NewGuid(),
                        MessageType = MessageType.RestMessage,
                        MessageName = "UndoEvvVisit",
                        Json = serializer.ToJsonString(undoEvvVisitInputPayload),
                        UserID = appSettings.PersistedSettings?.CurrentStaffMemberID
                    };

                    // Each message is queued under its own new GUID, so two visits never share a
                    // key.
                    await localDataService.UpsertAsync(DataSourceType.Messages,
                        "Messages.Queued",
                        careFabricMessage,
                        careFabricMessage.MessageID.ToString());

                    // The VisitDeleted event is logged once the message is queued, before
                    // submission and before the local delete.
                    appLogger.Log("VisitDeleted",
                        nameof(ExecutionStatus.Successful),
                        null,
                        null,
                        LogTarget.BugSense,
                        LogTarget.Xamarin,
                        new LogParameter("DurationInSeconds", (DateTimeOffset.Now - undoStartTime).TotalSeconds.ToString("F2"), LogTarget.Xamarin));

                    // The local visit is deleted only after this wait returns, so it stays stored
                    // until the submission pass for its message has finished.
                    await systemService.WaitForSubmitCareFabricMessagesCompletedAsync();

                    // The visit is deleted by its appointment ID, the same value used in the
                    // message description.
                    await localDataService.DeleteAsync(DataSourceType.App, "EvvVisits",
                        evvVisit.AppointmentID?.ID);
                }
            }

            // The detail text reports how many visits were found. If the response was null, the
            // count is blank.
            return new SynchronizationStepResult("Send UndoEvvVisit messages",
                DateTimeOffset.Now - start,
                evvSavedVisitsResponse?.WasSuccessful() == true,
                $"Number of in-progress visits: {evvSavedVisitsResponse?.Value?.Count}");
        }

        /// <summary>
        /// Reads the client summaries stored locally, which the client step writes earlier in the
        /// same run. It then fetches and stores each client's image in parallel. One result covers
        /// the local read, and one more covers all the image fetches when there were clients.
        /// </summary>
        private async Task<List<SynchronizationStepResult>> SyncClientImages()
        {
            var returnValue = new List<SynchronizationStepResult>();

            var start = DateTimeOffset.Now;
            var response = await localDataService.GetAllAsync<ClientSummary>(DataSourceType.App,
                "ClientSummaries");
            returnValue.Add(new SynchronizationStepResult("Get Local Client Summaries",
                DateTimeOffset.Now - start,
                response.WasSuccessful(),
                response.Message));
            // If the local read fails, only its failed result is returned and no images are
            // fetched.
            if (response.WasSuccessful())
            {
                if (response.Value?.Count > 0)
                {
                    start = DateTimeOffset.Now;
                    // This result is made before the tasks start and is shared by all of them. Its
                    // duration is replaced with the real elapsed time once the tasks have
                    // finished.
                    var syncStepResult = new SynchronizationStepResult(
                        $"Get/Store Client Images({response.Value.Count})",
                        DateTimeOffset.Now - start,
                        true,
                        null);
                    var tasks = new List<Task>();
                    foreach (var clientSummary in response.Value)
                    {
                        // One task per client. Each checks doRefresh before fetching, so clearing
                        // the flag skips the fetches that have not yet reached that check.
                        tasks.Add(Task.Run(async () =>
                        {
                            if (doRefresh)
                            {
                                var clientImageResponse = await remoteDataService.GetClientImageAsync(clientSummary.ClientID);
                                if (clientImageResponse.WasSuccessful())
                                {
                                    // A response with no encoded image is not stored, so any image
                                    // already stored for that client is left in place.
                                    if (!string.IsNullOrEmpty(clientImageResponse.Value?.EncodedImage))
                                    {
                                        await localDataService.UpsertAsync(DataSourceType.App,
                                            "ClientImages",
                                            clientImageResponse.Value,
                                            clientImageResponse.Value.ClientID.ID);
                                    }
                                }
                                else if (clientImageResponse.Status == ExecutionStatus.Failed)
                                {
                                    syncStepResult.WasSuccessful = false;
                                    // Tasks run in parallel, so the shared message is appended to
                                    // under a lock and no line is lost.
                                    lock (syncStepResult)
                                    {
                                        syncStepResult.ErrorMessage += $"   ClientID: {clientSummary.ClientID.ID}. Error: {clientImageResponse.Message}{Environment.NewLine}";
                                    }
                                }
                            }
                        }));
                    }
                    await WaitForAllTasksToComplete(tasks);
                    // The duration is taken after the wait returns, so it covers the whole
                    // parallel batch.
                    syncStepResult.ProcessTimeSpan = DateTimeOffset.Now - start;

                    returnValue.Add(syncStepResult);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Searches the remote service for the current staff member's clients within the persisted
        /// scope. Each summary is then upserted locally, keyed by its client ID, in parallel tasks.
        /// The first result covers the search, and a second result covers storing when any clients
        /// came back.
        /// </summary>
        private async Task<List<SynchronizationStepResult>> SyncClients()
        {
            var returnValue = new List<SynchronizationStepResult>();

            var start = DateTimeOffset.Now;
            // The search ID is built from a null first argument, the staff member ID and the
            // scope, all read from the persisted settings.
            var searchClientResponse = await remoteDataService.SearchClientAsync(new CareFabricID(null, appSettings.PersistedSettings.CurrentStaffMemberID, appSettings.PersistedSettings.Scope));
            returnValue.Add(new SynchronizationStepResult("Get Remote Client Summaries",
                DateTimeOffset.Now - start,
                searchClientResponse.WasSuccessful(),
                searchClientResponse.Message));
            // If the search fails, only its failed result is returned.
            if (searchClientResponse.WasSuccessful())
            {
                //do nothing if list is 0 because there is nothing to process
                if (searchClientResponse.Value?.Count > 0)
                {
                    start = DateTimeOffset.Now;
                    var tasks = new List<Task>();
                    foreach (var clientSummary in searchClientResponse.Value)
                    {
                        tasks.Add(Task.Run(async () =>
                        {
                            await localDataService.UpsertAsync(DataSourceType.App,
                                "ClientSummaries",
                                clientSummary,
                                clientSummary.ClientID.ID);
                        }));
                    }
                    await WaitForAllTasksToComplete(tasks);
                    // The store result reuses the search response's success and message, so a
                    // failed local upsert does not show in it.
                    returnValue.Add(new SynchronizationStepResult("Store Local Client Summaries",
                        DateTimeOffset.Now - start,
                        searchClientResponse.WasSuccessful(),
                        searchClientResponse.Message));
                }
            }

            return returnValue;
        }

        /// <summary>
        /// The image checkbox can be changed only while the sync-data checkbox is checked. A null
        /// state also disables it. Its checked value is left as it was, and StartSync reads that
        /// value.
        /// </summary>
        private void SyncDataCheckBox_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            RefreshImagesCheckBox.IsEnabled = e.IsChecked == true;
        }
    }
}
