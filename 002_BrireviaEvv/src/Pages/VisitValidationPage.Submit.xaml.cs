/*
 * Finishes a documented visit by marking its appointment as documented and queuing a
 * DocumentEvvVisits message with its submission details. It then removes the local visit record,
 * logs the visit, waits for background sending and tells the worker whether anything is still
 * queued. The queued message and its details are stored under the same new MessageID, which links
 * the two records. Whatever happens, the finally block leaves the page, either for the sync page
 * or the root page.
 */
using FormsControls.Base;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Enumerations;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam;
using Brirevia.Essentials.Xam.Events;
using Brirevia.Essentials.Xam.Extended.Visuals;
using Brirevia.Evv.Bindables;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Pages
{
    public partial class VisitValidationPage : AnimationPage
    {
        /// <summary>
        /// Because the handler is async void, the catch block is the only place errors from the
        /// awaited storage and messaging calls are handled.
        /// </summary>
        private async void SubmitVisitTapped(object sender, EventArgs e)
        {
            try
            {
                // Set up some controls
                IsEnabled = false;
                // Together with IsEnabled being false, hiding the button stops a second tap from
                // queuing a duplicate message while the awaits run.
                SubmitVisitButton.IsVisible = false;
                SubmitVisitBusyIndicator.IsBusy = true;

                // Update the mobile appointment's status to the visit documented status
                mobileAppointmentBindable.MobileAppointment.StatusCode =
                    appSettings.PersistedSettings?.CurrentEvvConfiguration?.VisitDocumentedStatusCode;
                // The appointment is stored under its AppointmentID, and its status code may be
                // null when no EVV configuration is loaded.
                _ = await localDataService.UpsertAsync<MobileAppointment>(Enumerations.DataSourceType.App,
                    "MobileAppointments", mobileAppointmentBindable.MobileAppointment,
                    mobileAppointmentBindable.AppointmentID?.ID);

                // Double-check the Visit Document for latitude and longitude from the appointment.
                evvVisit.IsEvv = mobileAppointmentBindable.MobileAppointment.IsEvv;
                // Extended attributes are cleared before the visit is serialized into the payload,
                // so they are not sent.
                evvVisit.ExtendedAttributes = null;
                if (evvVisit.AppointmentAddress != null)
                {
                    // When missing, setting latitude and longitude same as appointment's at address.
                    if (evvVisit.AppointmentAddress.Latitude == null
                        || evvVisit.AppointmentAddress.Longitude == null)
                    {
                        // Both coordinates are replaced even when only one was missing, so the
                        // pair comes from a single source, and either may end up null when the
                        // appointment has no AtAddress.
                        evvVisit.AppointmentAddress.Latitude = mobileAppointmentBindable.MobileAppointment.AtAddress?.Latitude;
                        evvVisit.AppointmentAddress.Longitude = mobileAppointmentBindable.MobileAppointment.AtAddress?.Longitude;
                    }
                }

                // Build a message with a DocumentEvvVisits payload
                var payload = new DocumentEvvVisitsInputPayload
                {
                    IncomingEvvVisits = new List<EvvVisit> { evvVisit }
                };

                // The four Description lines are client, service, short start date and time range.
                // CreatedDateTime also becomes SubmittedDate in the details record below.
                var message = new CareFabricMessage
                {
                    CreatedDateTime = DateTimeOffset.Now,
                    Description = $"{mobileAppointmentBindable.ClientName}" +
                        $"{System.Environment.NewLine}{mobileAppointmentBindable.ServiceDescription}" +
                        $"{System.Environment.NewLine}{mobileAppointmentBindable.StartDate:d}" +
                        $"{System.Environment.NewLine}{mobileAppointmentBindable.AppointmentTimeRange}",
                    MessageID = Guid.NewGuid(),
                    MessageType = MessageType.PayloadType,
                    MessageName = "DocumentEvvVisits",
                    Json = serializer.ToJsonString(payload),
                    UserID = appSettings.PersistedSettings?.CurrentStaffMemberID
                };

                // Queue the message locally
                _ = await localDataService.UpsertAsync(Enumerations.DataSourceType.Messages, "Messages.Queued",
                    message, message.MessageID.ToString());

                // Save the message details locally
                VisitSubmissionDetails visitSubmissionDetails = new()
                {
                    AppointmentID = mobileAppointmentBindable?.AppointmentID?.ID,
                    MessageID = message.MessageID,
                    MobileAppointmentID = mobileAppointmentBindable?.MobileAppointment?.MobileAppointmentID?.ID,
                    SubmittedDate = message.CreatedDateTime,
                    VisitEndDate = evvVisit?.ClockOutDetails?.UserDocumentedDate?.ToDateTimeOffsetFromSdkString(),
                    VisitStartDate = evvVisit?.ClockInDetails?.UserDocumentedDate?.ToDateTimeOffsetFromSdkString(),
                    EvvVisitID = evvVisit?.EvvVisitID?.ID
                };

                // The details share the message's ID as their key, so they can be found for any
                // queued message.
                _ = await localDataService.UpsertAsync(
                    Enumerations.DataSourceType.Messages, "Messages.Details",
                    visitSubmissionDetails, message.MessageID.ToString());

                // Delete the mobile appointment's (documented) EvvVisit since it's been submitted and queued
                _ = await localDataService.DeleteAsync(
                    Enumerations.DataSourceType.App, "EvvVisits",
                    evvVisit.AppointmentID.ID);

                // This holds the minutes from the device-recorded clock-out to now, and stays 0
                // when that date is missing or does not parse. For example, a clock-out 90 seconds
                // ago logs "1.50".
                double duration = 0.0;
                if (evvVisit.ClockOutDetails?.DeviceRecordedDate?.ToDateTimeFromSdkString() is DateTime clockOutDate)
                {
                    duration = DateTimeOffset.Now.Subtract(clockOutDate).TotalMinutes;
                }

                // Log the visit's status and duration
                appLogger.Log("VisitSubmitted", "Successful", null, null, LogTarget.AppCenter | LogTarget.File,
                    LogTarget.File, new LogParameter("DurationInMinutes",
                    duration.ToString("F2"), LogTarget.File), new LogParameter("Item",
                    evvVisit.AppointmentID.ID, LogTarget.File));

                // Wait for any background transmission; check if any remain in the queue; show message
                await systemService.WaitForSubmitCareFabricMessagesCompletedAsync();
                // All queued messages are read, not just this one, so any message still waiting
                // from an earlier visit also produces the not-submitted notice.
                var queuedMessages = await localDataService.GetAllAsync<CareFabricMessage>(Enumerations.DataSourceType.Messages,
                    "Messages.Queued");
                // Only a successful read that returns at least one queued message is treated as
                // not transmitted, and every other case shows the success box.
                if (queuedMessages.WasSuccessful() && queuedMessages.Value?.Count > 0)
                {
                    // Connectivity changes only the wording of the notice, because the visit stays
                    // queued either way.
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        await NorrovioMessageBox.ShowAsync("Visit Not Submitted", "Your visit has been collected but not transmitted.",
                            "Ok", "Font Awesome 5 Free-Solid-900", "\uf071", Color.DarkOrange);
                    else
                        await NorrovioMessageBox.ShowAsync("Visit Not Submitted", "Your visit has been collected but not transmitted due to no internet connectivity.",
                            "Ok", "Font Awesome 5 Free-Solid-900", "\uf071", Color.DarkOrange);
                }
                else
                {
                    await NorrovioMessageBox.ShowAsync("Visit Submitted", "Your visit submission has been collected and transmitted successfully!", "Ok",
                        "Font Awesome 5 Free-Solid-900", "\uf14a", (Color)Application.Current.Resources["AppSecondaryColor"]);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and shown to the worker, so a visit that was not queued is
                // not taken as submitted. Navigation in finally still runs.
                appLogger.Log(ex, null, null, LogTarget.Debug | LogTarget.AppCenter | LogTarget.File,
                    LogTarget.Debug | LogTarget.AppCenter | LogTarget.File,
                    new LogParameter("ExceptionCategory", "User", LogTarget.File),
                    new LogParameter("LogEventName", "Login", LogTarget.File),
                    new LogParameter("Method", "VisitValidationPage.SubmitVisitTapped",
                        LogTarget.Debug | LogTarget.AppCenter | LogTarget.File));
                // The exception's own message is shown to the worker as the reason.
                await NorrovioMessageBox.ShowAsync("Visit Not Submitted", $"Your visit could not be submitted: {ex.Message}",
                    "Ok", "Font Awesome 5 Free-Solid-900", "\uf071", Color.DarkOrange);
            }
            finally
            {
                // Navigate to the root page or back to the sync page
                if (isBecauseOfSyncLogic)
                {
                    // The sync page is opened with false, and this page is then removed from the
                    // stack, so going back skips the finished validation page.
                    await Navigation.PushAsync(new SyncPage(false)
                    {
                        PageAnimation = new SlidePageAnimation()
                        {
                            Duration = AnimationDuration.Fastest,
                            Subtype = AnimationSubtype.FromRight,
                            Type = AnimationType.Move
                        }
                    }, true);

                    Navigation.RemovePage(this);
                }
                else
                {
                    // After returning to the root, a page-view event reports the seconds elapsed
                    // since startTime.
                    await Navigation.PopToRootAsync(true);
                    MessagingCenter.Send<object, PageViewedEventArgs>(this, "XamarinPageViewed", new PageViewedEventArgs(GetType().Name, "Successful", (DateTimeOffset.Now - startTime).TotalSeconds));
                }
            }
        }
    }
}
