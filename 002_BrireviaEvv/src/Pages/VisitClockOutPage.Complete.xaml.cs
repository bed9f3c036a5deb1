/*
 * Finishes a visit's clock-out when the user taps Complete. It checks the entered times in turn:
 * end not before start, the configured minimum length, the scheduled end-day rule with its
 * after-midnight grace, and overlap with sessions already submitted. The user then confirms in a
 * modal. After that the visit gets last-known GPS coordinates and a workflow step, is saved
 * locally, and is logged. The page is then replaced by the validation page. Any failed check shows
 * a warning and stops before anything is saved.
 */
using System;
using System.Collections.Generic;
using FormsControls.Base;
using Brirevia.Essentials;
using Brirevia.Essentials.CareFabric.Cdm;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Events;
using Brirevia.Essentials.Xam.Extended.Visuals;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Visuals;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brirevia.Evv.Pages
{
    public partial class VisitClockOutPage
    {
        private async void CompleteVisitTapped(object sender, EventArgs e)
        {
            try
            {
                // Keeps the page disabled while the awaits run, so repeated taps can't start a
                // second completion. The finally block turns it back on after every early return
                // or exception.
                IsEnabled = false;

                //Calculate visit duration, and confirm it is greater than zero.  If not, display a message (actual end time cannot be before the actual start time)
                if (evvVisit.ClockOutDetails.UserDocumentedDate.ToDateTimeFromSdkString() <
                    evvVisit.ClockInDetails.UserDocumentedDate.ToDateTimeFromSdkString())
                {
                    await NorrovioMessageBox.ShowAsync("Warning",
                        "End time cannot be before the start time.  Please re-enter the time.", "Ok");
                    return;
                }

                //if Minimum Visit Time > 0 and Visit Duration < Minimum Time - Display a Message - Do not continue
                if (appSettings?.PersistedSettings?.CurrentEvvConfiguration?.MinimumVisitDurationInMinutes > 0 && 
                    CalculateVisitDuration().TotalMinutes < appSettings?.PersistedSettings?.CurrentEvvConfiguration?.MinimumVisitDurationInMinutes)
                {
                    await NorrovioMessageBox.ShowAsync("Warning",
                        string.Format(
                            "Your current visit length is only {0:F0} minute{1}. " +
                            "The minimum required visit length is {2} minute{3}. " +
                            "Complete will only be allowed after the required minimum visit length.",
                            CalculateVisitDuration().TotalMinutes, CalculateVisitDuration().TotalMinutes <= 1 ? "" : "s",
                            appSettings?.PersistedSettings.CurrentEvvConfiguration.MinimumVisitDurationInMinutes,
                            appSettings?.PersistedSettings.CurrentEvvConfiguration.MinimumVisitDurationInMinutes <= 1 ? "" : "s"), "Ok");
                    return;
                }

                //We want to compare date to date, not date to time, so we'll drop the time
                DateTime actualEnd = evvVisit.ClockOutDetails.UserDocumentedDate.ToDateTimeFromSdkString().Value;
                // Compares calendar dates only. The check fails when the actual end falls on a
                // later day than the scheduled end.
                var enforceMatchDayFailed = actualEnd.Date > mobileAppointmentBindable.EndDate.Date;

                var isActualEndDateNextDay = actualEnd.Date == mobileAppointmentBindable.EndDate.Date.AddDays(1);

                // Time of day of the actual end, in minutes since midnight, tested against the
                // grace window.
                var isActualEndTimeWithinGrace = (actualEnd - actualEnd.Date).TotalMinutes <= gracePeriodInMinutes;

                // A later-day end is allowed only if the scheduled end is in the grace period, the
                // end is exactly the next day, and it falls within the grace minutes after
                // midnight. For example, with grace 30 and a scheduled end on the 1st, an end at
                // 00:20 on the 2nd passes, while 00:45 on the 2nd or any time on the 3rd is
                // blocked.
                var isClockoutOutsideGraceWindow = enforceClockOutDayMustMatchScheduledEndDay && enforceMatchDayFailed && (!isScheduledEndTimeInGracePeriod || !isActualEndDateNextDay || !isActualEndTimeWithinGrace);

                if (isClockoutOutsideGraceWindow)
                {
                    await NorrovioMessageBox.ShowAsync("Warning",
                        "Actual end day must match the Scheduled end day.  Please re-enter the end time.", "Ok");
                    return;
                }

                // Loads the submitted session details once from the local message store, so both
                // overlap checks below use the same list.
                IResponse<List<VisitSubmissionDetails>> submissionDetailsResponse =
                    await localDataService.GetAllAsync<VisitSubmissionDetails>(
                        DataSourceType.Messages, "Messages.Details");

                // First overlap check: tests only the entered clock-out time against the submitted
                // sessions.
                if (appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsOverlappingClockInTimesEnforced == true && submissionDetailsResponse.Value.CheckIfDateIsWithin(evvVisit.ClockOutDetails.UserDocumentedDate.ToDateTimeFromSdkString().Value))
                {
                    await NorrovioMessageBox.ShowAsync("Warning",
                        "The end time you entered occurs within the duration of a submitted session. Please update the end time.", "Ok");
                    return;
                }

                // Second overlap check: passes both the clock-in and clock-out times, so it tests
                // the whole entered range rather than a single point.
                if (appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsOverlappingClockInTimesEnforced == true && submissionDetailsResponse.Value.CheckIfDatesSurround(evvVisit.ClockInDetails.UserDocumentedDate.ToDateTimeFromSdkString().Value,evvVisit.ClockOutDetails.UserDocumentedDate.ToDateTimeFromSdkString().Value))
                {
                    await NorrovioMessageBox.ShowAsync("Warning",
                        "The start/end times you entered overlap a submitted session. Please update the start/end times.", "Ok");
                    return;
                }

                //Visit confirmation modal
                IResponse response = await VisitValidationConfirmation.ShowAsync(mobileAppointmentBindable?.StartDate, mobileAppointmentBindable?.EndDate, evvVisit?.ClockInDetails?.UserDocumentedDate?.ToDateTimeOffsetFromSdkString(), evvVisit?.ClockOutDetails?.UserDocumentedDate?.ToDateTimeOffsetFromSdkString(),CalculateVisitDuration());
                // If the user does not confirm, the method returns and the visit is left unsaved.
                if (!response.WasSuccessful())
                {
                    return;
                }

                GpsCoordinates clockoutGpsCoordinates = null;

                // Uses the device's last known location, and only when there is internet access.
                // Otherwise the coordinates stay null, and null overwrites any value already
                // stored on the clock-out details.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    Location location = await Geolocation.GetLastKnownLocationAsync();
                    if (location != null)
                    {
                        clockoutGpsCoordinates = new GpsCoordinates
                        {
                            Latitude = location.Latitude,
                            Longitude = location.Longitude
                        };
                    }
                }
                evvVisit.ClockOutDetails.DeviceRecordedGpsCoordinates = clockoutGpsCoordinates;
                // Replaces the whole ExtendedAttributes list, so any earlier attributes are
                // dropped in favour of the single WorkFlowStep entry.
                evvVisit.ExtendedAttributes = new List<IdTypeValuePair>
                {
                    new IdTypeValuePair {ID = "WorkFlowStep", Value = "Validate"}
                };
                // Upserts the visit into the local store, keyed by its appointment ID.
                await localDataService.UpsertAsync<EvvVisit>(DataSourceType.App, "EvvVisits", evvVisit,
                    evvVisit.AppointmentID.ID);

                double visitDurationInMinutes = 0;
                // The reported duration uses the device-recorded clock-in, not the user-documented
                // one, and runs up to the present moment. It stays 0 if there is no clock-in date.
                DateTime? clockInForReporting = evvVisit.ClockInDetails?.DeviceRecordedDate?.ToDateTimeFromSdkString();
                if (clockInForReporting != null)
                {
                    visitDurationInMinutes = (DateTimeOffset.Now - clockInForReporting.Value).TotalMinutes;
                }

                // Reports how many seconds the page was open, measured from startTime.
                MessagingCenter.Send<object, PageViewedEventArgs>(this, "XamarinPageViewed",
                    new PageViewedEventArgs(GetType().Name, "Successful",
                        (DateTimeOffset.Now - startTime).TotalSeconds, null));

                appLogger.Log("VisitCompleted", "Successful", null, null, LogTarget.AppCenter,
                    LogTarget.CloudBasedLogs,
                    new LogParameter("DurationInMinutes", visitDurationInMinutes.ToString("F2"),
                        LogTarget.CloudBasedLogs));
                var visitValidationPage = new VisitValidationPage(mobileAppointmentBindable, evvVisit, false);
                visitValidationPage.PageAnimation = new SlidePageAnimation()
                { Duration = AnimationDuration.Normal, Subtype = AnimationSubtype.FromBottom, Type = AnimationType.Slide };
                await Navigation.PushAsync(visitValidationPage, true);

                // Removing this page after the push means going back from the validation page
                // skips the clock-out page.
                Navigation.RemovePage(this);

                clockoutGpsCoordinates = null;
            }
            catch (Exception ex)
            {
                // Failures are only logged and the user sees no message. The finally block still
                // re-enables the page.
                appLogger.Log(ex, null, null, LogTarget.HockeyApp, LogTarget.HockeyApp,
                    new LogParameter("ExceptionCategory", "Xamarin", LogTarget.HockeyApp),
                    new LogParameter("LogEventName", "CompleteVisit", LogTarget.HockeyApp),
                    new LogParameter("Method",
                        $"{nameof(VisitClockOutPage)}.{nameof(CompleteVisitTapped)}", LogTarget.HockeyApp));
            }
            finally
            {
                IsEnabled = true;
            }
        }
    }
}
