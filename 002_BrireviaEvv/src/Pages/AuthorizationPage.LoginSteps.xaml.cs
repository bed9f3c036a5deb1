/*
 * Runs the login steps of the authorization page. LoginPostTask clears the logged-in flag and
 * flushes queued messages. When the device is online or in demo mode, it then loads the staff
 * member and the EVV configuration, fills in defaults and starts the auto-logout timer.
 * SendUndoEvvVisitMessagesAsync queues one undo message per saved visit and removes the local
 * copy. ShouldShowSyncPage relies on the RequireSyncInHours value that LoginPostTask stores. The
 * remaining members show a PIN popup, react to scope edits and size the login grid for the device
 * and orientation.
 */
using FormsControls.Base;
using Guardiant.SDK.DCS2.Core;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Services;
using Brirevia.Evv.Visuals;
using Plugin.Fingerprint.Abstractions;
using SignaturePad.Forms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.PopupLayout;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Environment = System.Environment;

namespace Brirevia.Evv.Pages
{
    public partial class AuthorizationPage : AnimationPage
    {
        /* CONFIGURATION EVENTS
         ****************************************************************************************/
        private async Task SendUndoEvvVisitMessagesAsync(List<EvvVisit> evvSavedVisits)
        {
            // Submit each undone EVV visit documentation.
            if (evvSavedVisits?.Count > 0)
            {
                // Visits are processed one at a time. Every await inside the loop finishes before
                // the next visit starts, so queueing, waiting for submission and local deletion
                // never overlap between visits.
                foreach (var evvVisit in evvSavedVisits)
                {
                    // Marks the start of the span logged below as DurationInSeconds, which covers
                    // the GPS lookup and the message upsert for this visit.
                    var startTime = DateTimeOffset.Now;
                    GpsCoordinates gpsCoordinates = null;

                    // Get GPS Coordinates.
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        // Only the last known location is read, and only when internet access is
                        // reported. Offline, or when no location is cached, UndoGpsCoordinates
                        // stays null in the payload.
                        var gpsLocation = await Geolocation.GetLastKnownLocationAsync();
                        if (gpsLocation != null)
                        {
                            gpsCoordinates = new GpsCoordinates
                            {
                                Latitude = gpsLocation.Latitude,
                                Longitude = gpsLocation.Longitude
                            };
                        }
                    }

                    // The whole EvvVisit is embedded in the payload, and UndoDate is the current
                    // time converted to the SDK's UTC string form.
                    var sdkUndoEvvVisitPayload = new UndoEvvVisitInputPayload
                    {
                        UndoDate = DateTimeOffset.Now.ToSdkUtcString(),
                        UndoGpsCoordinates = gpsCoordinates,
                        EvvVisit = evvVisit
                    };

                    // Create new CareFabricMessage entity.
                    var careFabricMessage = new CareFabricMessage
                    {
                        CreatedDateTime = DateTimeOffset.Now,
                        Description = evvVisit.ClientID?.ID + Environment.NewLine + evvVisit.AppointmentID?.ID,
                        MessageID = Guid.NewGuid(),
                        MessageType = Essentials.CareFabric.Sdk.Enumerations.MessageType.Web,
                        MessageName = "UndoEvvVisit",
                        Json = serializer.ToJsonString(sdkUndoEvvVisitPayload),
                        UserID = appSettings.PersistedSettings?.CurrentStaffMemberID
                    };

                    // Save this message.
                    await localDataService.UpsertAsync(DataSourceType.Messages, "Messages.Queued", careFabricMessage, careFabricMessage.MessageID.ToString());
                    // The duration is formatted with two decimals, so 1.236 seconds is logged as
                    // "1.24".
                    appLogger.Log("VisitDeleted", "Successful", null, null, LogTarget.Crash, LogTarget.Guardiant, new LogParameter(nameof(ILogDetail.DurationInSeconds), (DateTimeOffset.Now - startTime).TotalSeconds.ToString("F2"), LogTarget.Guardiant));

                    // The local visit is deleted only after this wait returns, so the record stays
                    // on the device while its undo message is being submitted.
                    await systemService.WaitForSubmitCareFabricMessagesCompletedAsync();

                    // Delete visit from the local data source.
                    await localDataService.DeleteAsync(DataSourceType.App, "EvvVisits", evvVisit.AppointmentID?.ID);

                    gpsCoordinates = null;
                }
            }
        }
        /* LOGIN EVENTS
         ****************************************************************************************/
        private async Task<IResponse<object>> LoginPostTask()
        {
            // Any exception from the steps below is caught and returned as a GeneralError
            // response, so callers get a response instead of an exception.
            try
            {
                // The flag is cleared first and is never set back to true in this method, so
                // success here does not by itself mark the user as logged in.
                appSettings.IsLoggedIn = false;
                // Queued messages are sent before anything is fetched, then connectivity changes
                // are listened for so later sends can follow network changes.
                await systemService.SubmitCareFabricMessagesAsync();
                systemService.SetListenForConnectivityChanges(true);
                // The remote branch runs when there is internet access or the app is in demo mode.
                // Otherwise control skips to the stored-values response at the end.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet || appSettings.AppMode.Equals(AppMode.Demo))
                {
                    // Get the StaffMember data for this user.
                    var staffMemberID = new Essentials.CareFabric.Cdm.Entities.CareFabricID(null, appSettings.PersistedSettings.CurrentStaffMemberID, appSettings.PersistedSettings.Scope);
                    // The ID is built from the persisted CurrentStaffMemberID and Scope, with null
                    // as its first argument.
                    var getStaffMemberResponse = await remoteDataService.GetStaffMemberAsync(staffMemberID);
                    // A failed lookup returns at once with the remote status and a prefixed
                    // message, and no configuration is fetched.
                    if (!getStaffMemberResponse.WasSuccessful())
                    {
                        appLogger.Log("GetStaffMember", "Unsuccessful", null, null, LogTarget.Crash, LogTarget.Guardiant
                            , new LogParameter(nameof(ILogDetail.Status), getStaffMemberResponse.Status.ToString(), LogTarget.Guardiant)
                            , new LogParameter(nameof(ILogDetail.Message), getStaffMemberResponse.Message, LogTarget.Guardiant)
                            , new LogParameter(nameof(ILogDetail.UserID), staffMemberID?.ID, LogTarget.Guardiant)
                            );
                        return new Response<object>
                        {
                            Message = "Could not retrieve staff member: " + getStaffMemberResponse.Message,
                            Status = getStaffMemberResponse.Status
                        };
                    }
                    // A successful call with no data is reported as NotFound rather than passed on
                    // as success.
                    if (getStaffMemberResponse.Value == null)
                    {
                        appLogger.Log("GetStaffMember", "Unsuccessful", null, null, LogTarget.Crash, LogTarget.Guardiant
                            , new LogParameter(nameof(ILogDetail.Message), "No staff member response data returned.", LogTarget.Guardiant)
                            , new LogParameter(nameof(ILogDetail.UserID), staffMemberID?.ID, LogTarget.Guardiant)
                            );
                        return new Response<object>
                        {
                            Message = "Could not retrieve staff member: No staff member reponse data returned.",
                            Status = ExecutionStatus.NotFound
                        };
                    }

                    // Only the first name is kept, and it becomes null when the staff member has
                    // no Name.
                    appSettings.PersistedSettings.CurrentUserName = getStaffMemberResponse.Value.Name?.First;

                    // Get the EvvConfiguration data.
                    var startTime = DateTimeOffset.Now;
                    // If this call fails, the method returns before anything is stored, so
                    // whatever CurrentEvvConfiguration was saved earlier remains in place.
                    var getEvvConfigurationResponse = await remoteDataService.GetEvvConfigurationAsync(staffMemberID);
                    if (!getEvvConfigurationResponse.WasSuccessful())
                    {
                        appLogger.Log("GetEvvConfiguration", "Unsuccessful", null, null, LogTarget.Crash, LogTarget.Guardiant
                            , new LogParameter(nameof(ILogDetail.Status), getEvvConfigurationResponse.Status.ToString(), LogTarget.Guardiant)
                            , new LogParameter(nameof(ILogDetail.Message), getEvvConfigurationResponse.Message, LogTarget.Guardiant)
                            , new LogParameter(nameof(ILogDetail.UserID), staffMemberID?.ID, LogTarget.Guardiant));
                        return new Response<object>
                        {
                            Message = "Could not retrieve configuration: " + getEvvConfigurationResponse.Message,
                            Status = getEvvConfigurationResponse.Status
                        };
                    }

                    // A successful but empty reply is replaced by built-in defaults with a freshly
                    // generated ID, so each such login produces a configuration with a different
                    // ID.
                    if (getEvvConfigurationResponse.Value == null)
                    {
                        getEvvConfigurationResponse.Value = new EvvConfiguration
                        {
                            AllowBiometrics = true,
                            AllowStartOfFutureAppointmentsInHours = 8,
                            ApplyTimestampToClientSignature = false,
                            AppointmentRangeInDays = new IntegerRange { FromValue = 5, ToValue = 5 },
                            AutoLogoutInMinutes = 20,
                            EvvConfigurationID = new Essentials.CareFabric.Cdm.Entities.CareFabricID { ScopeID = appSettings.PersistedSettings.Scope, ID = Guid.NewGuid().ToString() },
                            RequireSyncInHours = 48,
                            SaveMessageHistoryInDays = 30,
                            UpcomingScheduleRangeInDays = new IntegerRange { FromValue = 0, ToValue = 30 },
                            VisitDocumentedStatusCode = null
                        };
                    }
                    // The measured span starts just before the configuration request, so it covers
                    // the fetch and any default substitution.
                    appLogger.Log("GetEvvConfiguration", "Successful", null, null, LogTarget.Crash, LogTarget.Guardiant, new LogParameter(nameof(ILogDetail.DurationInSeconds), (DateTimeOffset.Now - startTime).TotalSeconds.ToString("F2"), LogTarget.Guardiant));

                    // Store the configuration in our local database.
                    startTime = DateTimeOffset.Now;
                    // The fixed key "EvvConfiguration01" makes this upsert replace the previous
                    // record. The checks for non-positive values run only after this upsert.
                    await localDataService.UpsertAsync(DataSourceType.App, "Configuration", getEvvConfigurationResponse.Value, "EvvConfiguration01");
                    appSettings.PersistedSettings.CurrentEvvConfiguration = getEvvConfigurationResponse.Value;

                    // Store a few of the config fields for use in application configuration.
                    appSettings.PersistedSettings.IsSecurityBiometricsEnabled = getEvvConfigurationResponse.Value.AllowBiometrics;

                    // From here on, any non-positive setting is replaced with a default. For
                    // example, AutoLogoutInMinutes of 0 or -5 becomes 20, while 15 is kept.
                    var evvConfiguration = appSettings.PersistedSettings.CurrentEvvConfiguration;

                    if (evvConfiguration.AllowStartOfFutureAppointmentsInHours <= 0)
                        evvConfiguration.AllowStartOfFutureAppointmentsInHours = 8;

                    // A missing range becomes a new IntegerRange, and the next two checks then set
                    // From and To to 5 if they are not positive.
                    if (evvConfiguration.AppointmentRangeInDays == null)
                        evvConfiguration.AppointmentRangeInDays = new IntegerRange();

                    if (evvConfiguration.AppointmentRangeInDays.FromValue <= 0)
                        evvConfiguration.AppointmentRangeInDays.FromValue = 5;

                    if (evvConfiguration.AppointmentRangeInDays.ToValue <= 0)
                        evvConfiguration.AppointmentRangeInDays.ToValue = 5;

                    if (evvConfiguration.AutoLogoutInMinutes <= 0)
                        evvConfiguration.AutoLogoutInMinutes = 20;

                    // This value is not part of the fallback configuration built above, so 100 is
                    // applied here whenever the server sends 0 or a negative number.
                    if (evvConfiguration.MaximumTaskNoteCharactersToDisplay <= 0)
                        evvConfiguration.MaximumTaskNoteCharactersToDisplay = 100;

                    if (evvConfiguration.RequireSyncInHours <= 0)
                        evvConfiguration.RequireSyncInHours = 48;

                    if (evvConfiguration.SaveMessageHistoryInDays <= 0)
                        evvConfiguration.SaveMessageHistoryInDays = 30;

                    if (evvConfiguration.UpcomingScheduleRangeInDays == null)
                        evvConfiguration.UpcomingScheduleRangeInDays = new IntegerRange();
                    // This check only lifts negative values to 0: -3 becomes 0 and 0 stays 0, so
                    // the upcoming range may start at 0 while the appointment range may not.
                    if (evvConfiguration.UpcomingScheduleRangeInDays.FromValue <= 0)
                        evvConfiguration.UpcomingScheduleRangeInDays.FromValue = 0;
                    if (evvConfiguration.UpcomingScheduleRangeInDays.ToValue <= 0)
                        evvConfiguration.UpcomingScheduleRangeInDays.ToValue = 30;

                    // Writes the adjusted object back, so later readers of PersistedSettings see
                    // the defaults filled in above.
                    appSettings.PersistedSettings.CurrentEvvConfiguration = evvConfiguration;
                    // The timer starts only after the configuration, including
                    // AutoLogoutInMinutes, is in place.
                    MessagingCenter.Send<object>(this, "StartAutoLogoutTimer");
                    return new Response<object>
                    {
                        Status = ExecutionStatus.Success
                    };
                }

                // We are using the stored configuration values, so restart the auto-logout count down.
                MessagingCenter.Send<object>(this, "StartAutoLogoutTimer");
                // Offline and outside demo mode, the login succeeds using whatever configuration
                // was stored before.
                return new Response<object>
                {
                    Message = "Using stored values for EvvConfiguration.",
                    Status = ExecutionStatus.Success

                };
            }
            catch (Exception ex)
            {
                // The log entry is tagged "GetEvvConfiguration" for an exception from any step,
                // including the staff member lookup and the message flush.
                appLogger.Log(ex, null, null, LogTarget.All, LogTarget.All
                    , new LogParameter(nameof(Logs.Category.ExceptionCategory), nameof(Logs.Category.CareFabric), LogTarget.All)
                    , new LogParameter(nameof(Logs.Category.LogEventName), "GetEvvConfiguration", LogTarget.All)
                    , new LogParameter(nameof(ILogDetail.Method), "AuthorizationPage.Init", LogTarget.All));

                return new Response<object>
                {
                    Message = "Exception retrieving configuration: " + ex.Message,
                    Status = ExecutionStatus.GeneralError
                };
            }
        }

        /// <summary>
        /// Returns a task that completes only when the popup's accept command runs. In this method
        /// it never faults or cancels, so an awaiting caller waits until the user accepts.
        /// </summary>
        private Task<IResponse> RecordUserSecurityPin()
        {
            var recordPinPromise = new TaskCompletionSource<IResponse>();

            var recordPinPopup = new SfPopupLayout();
            recordPinPopup.PopupView.PopupStyle.BorderThickness = 0;
            recordPinPopup.PopupView.PopupStyle.CornerRadius = 0;

            // The view receives the popup itself, so the view can act on the popup that hosts it.
            var recordPinView = new RecordUserPinView(recordPinPopup);
            recordPinPopup.PopupView.ContentTemplate = new DataTemplate(() => recordPinView);
            // Accepting the popup is the only place the promise is completed, always with a
            // Success response.
            recordPinPopup.PopupView.AcceptCommand = new Command(() =>
            {
                recordPinPromise.SetResult(new Response(ExecutionStatus.Success));
            });

            recordPinPopup.Show(false);

            return recordPinPromise.Task;
        }

        /* CONTROL EVENTS
         ****************************************************************************************/
        private async void RetryPermissionButtonTapped(object sender, EventArgs e) => await GetPermissionToLocation();

        /// <summary>
        /// Any edit invalidates an earlier scope check. The icon is reset, login is disabled until
        /// the scope is validated again, and validation is offered only for non-whitespace text.
        /// </summary>
        private void ScopeTextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateScopeButton.IsEnabled = !string.IsNullOrWhiteSpace(ScopeEntry.Text);
            ScopeStatusIconLabel.Text = "\uF002";
            ScopeStatusIconLabel.TextColor = Color.Yellow;
            LoginButton.IsEnabled = false;
        }
        /* FORMATTING METHODS
         ****************************************************************************************/
        private void SetLoginWidth()
        {
            // Configure the login panel for different screen sizes.
            // If the device is a phone we want the panel to be wider.
            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
            {
                // If the device is in portrait.
                if (DeviceDisplay.MainDisplayInfo.Height > DeviceDisplay.MainDisplayInfo.Width)
                {
                    // Phone portrait uses a 1:28:1 split, so the middle column gets 28/30, about
                    // 93% of the width.
                    TheLoginGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                    TheLoginGrid.ColumnDefinitions[1].Width = new GridLength(28, GridUnitType.Star);
                    TheLoginGrid.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
                    TheLoginStackLayout.Padding = new Thickness(10, 30, 10, 5);
                }
                // The device is in landscape.
                else
                {
                    // Phone landscape uses 2:6:2, giving the middle column 60% of the width.
                    TheLoginGrid.ColumnDefinitions[0].Width = new GridLength(2, GridUnitType.Star);
                    TheLoginGrid.ColumnDefinitions[1].Width = new GridLength(6, GridUnitType.Star);
                    TheLoginGrid.ColumnDefinitions[2].Width = new GridLength(2, GridUnitType.Star);
                    TheLoginStackLayout.Padding = new Thickness(40, 0, 40, 5);
                }
            }
            // The device is a tablet.
            else
            {
                // In portrait.
                if (DeviceDisplay.MainDisplayInfo.Height > DeviceDisplay.MainDisplayInfo.Width)
                {
                    // Tablet portrait uses the same 2:6:2 split as phone landscape, with
                    // phone-portrait padding.
                    TheLoginGrid.ColumnDefinitions[0].Width = new GridLength(2, GridUnitType.Star);
                    TheLoginGrid.ColumnDefinitions[1].Width = new GridLength(6, GridUnitType.Star);
                    TheLoginGrid.ColumnDefinitions[2].Width = new GridLength(2, GridUnitType.Star);
                    TheLoginStackLayout.Padding = new Thickness(10, 30, 10, 5);
                }
                // In landscape.
                else
                {
                    // Tablet landscape uses 3:4:3, narrowing the middle column to 40% of the
                    // width.
                    TheLoginGrid.ColumnDefinitions[0].Width = new GridLength(3, GridUnitType.Star);
                    TheLoginGrid.ColumnDefinitions[1].Width = new GridLength(4, GridUnitType.Star);
                    TheLoginGrid.ColumnDefinitions[2].Width = new GridLength(3, GridUnitType.Star);
                    TheLoginStackLayout.Padding = new Thickness(40, 30, 40, 5);
                }
            }
        }
        /* READ METHODS
         ****************************************************************************************/
        private async Task<bool> ShouldShowSyncPage()
        {
            // Reads the record of the last full sync from the system data source, under a fixed
            // key.
            var synchronizationDetails = await localDataService.GetAsync<SynchronizationDetails>(DataSourceType.System, "FullSyncDetails", "FullSyncDetails01");
            // A missing record, a missing value or a failed last sync skips to the final return
            // and shows the sync page.
            if (synchronizationDetails?.Value?.WasSuccessful ?? false)
            {
                // Falls back to 48 hours when no configuration has been stored yet.
                var requireSyncInHours = appSettings.PersistedSettings?.CurrentEvvConfiguration?.RequireSyncInHours ?? 48;
                // With a RunDate of 10:00 and 48 hours, a sync becomes required from 10:00 two
                // days later.
                var syncRequiredAfter = synchronizationDetails.Value.RunDate.AddHours(requireSyncInHours);
                if (syncRequiredAfter > DateTimeOffset.Now)
                {
                    var evvSavedVisits = await localDataService.GetAllAsync<EvvVisit>(DataSourceType.App, "EvvVisits");
                    // A failed read of saved visits counts as zero unsubmitted visits, which makes
                    // this method return false and skip the sync page.
                    var numberOfUnsubmittedVisits = evvSavedVisits?.WasSuccessful() == true ? evvSavedVisits.Value?.Count(w => w.IsSubmitted == false) ?? 0 : 0;
                    return numberOfUnsubmittedVisits == 0;
                }
            }
            // Reached when no successful sync is recorded or when the sync window has passed.
            return true;
        }
    }
}
