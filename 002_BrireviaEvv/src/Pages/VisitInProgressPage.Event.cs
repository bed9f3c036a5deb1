/*
 * Handles the visit-in-progress page's events: the clock-out tap, and focus changes on the
 * comments editor. The clock-out tap saves the visit and checks location permission. It then
 * validates the documented start time, stamps clock-out times and a workflow step onto the shared
 * evvVisit, saves again and opens the clock-out page. The comments handlers toggle a filler view
 * and copy the comment text into evvVisit before saving.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using FormsControls.Base;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Events;
using Brirevia.Essentials.Xam.Extended.Visuals;
using Brirevia.Evv.Bindables;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

#endregion Using Directives

namespace Brirevia.Evv.Pages
{
    public partial class VisitInProgressPage
    {
        #region Private methods

        private async void VisitClockOutTapped(object sender, EventArgs e)
        {
            // Disabling the page blocks repeated taps while the awaited work runs; each return
            // path shown sets it back to true.
            IsEnabled = false;
            // Saving first stores the current edits even when a check below stops the clock-out.
            await SaveVisit();
            var permissionStatus = await AppUtils.IsPermissionToLocationGranted();
            if (permissionStatus)
            {
                // If the documented start time does not parse, validation and stamping are
                // skipped, but navigation below still happens.
                if (evvVisit.ClockInDetails.UserDocumentedDate.ToDateTimeOffsetFromSdkString() != null)
                {
                    var userVisitStartDate = evvVisit.ClockInDetails.UserDocumentedDate.ToDateTimeOffsetFromSdkString().Value.DateTime;

                    var visitSubmissionDetails = await localDataService.GetAllAsync<VisitSubmissionDetails>(DataSourceType.Messages, "Messages.Details");
                    // The overlap check against submitted sessions runs only when the
                    // configuration enforces it; a missing settings object anywhere in the
                    // null-conditional chain counts as not enforced.
                    if (appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsOverlappingClockInTimesEnforced == true && visitSubmissionDetails.Value.CheckIfDateIsWithin(userVisitStartDate))
                    {
                        await NorrovioMessageBox.ShowAsync("Warning", "The start time you entered occurs within the duration of a submitted session. Please update the start time.", "Ok");
                        IsEnabled = true;
                        return;
                    }

                    if (enforceClockInDayMustMatchScheduledStartDay)
                    {
                        //If we're to enforce the start date validation, then check it
                        if (mobileAppointmentBindable.StartDate.Date != userVisitStartDate.Date)
                        {
                            await NorrovioMessageBox.ShowAsync("Warning", "Actual date must match the scheduled start date.  Please update the start time.", "Ok");
                            IsEnabled = true;
                            return;
                        }
                    }

                    //Trim the seconds from the User Documented Date
                    var lastClocked = DateTimeOffset.Now;

                    if (evvVisit.ClockOutDetails == null)
                    {
                        //Create it if it is missing
                        evvVisit.ClockOutDetails = new EvvVisitActionDetails
                        {
                            DeviceRecordedDate = lastClocked.ToSdkUtcString(),
                            UserDocumentedDate = lastClocked.RemoveSeconds().ToSdkUtcString()
                        };
                    }
                    else
                    {
                        // The device time is refreshed on every clock-out tap, but a documented
                        // time that already exists is kept.
                        evvVisit.ClockOutDetails.DeviceRecordedDate = lastClocked.ToSdkUtcString();
                        if (string.IsNullOrWhiteSpace(evvVisit.ClockOutDetails.UserDocumentedDate))
                        {
                            evvVisit.ClockOutDetails.UserDocumentedDate = lastClocked.RemoveSeconds().ToSdkUtcString();
                        }
                    }

                    // A visit without extended attributes gets an empty list so the workflow step
                    // can be added.
                    if (evvVisit.ExtendedAttributes == null)
                    {
                        evvVisit.ExtendedAttributes = new List<IdTypeValuePair>();
                    }
                    // The step replaces any earlier one and is saved with the clock-out details, so a
                    // visit resumed from the appointment list opens at clock-out.
                    evvVisit.ExtendedAttributes.RemoveAll(a => a.ID == "WorkFlowStep");
                    evvVisit.ExtendedAttributes.Add(new IdTypeValuePair { ID = "WorkFlowStep", Value = "ClockOut" });
                    await SaveVisit();
                }

                // This runs whenever permission is granted, whether or not the start time parsed.
                await Navigation.PushAsync(new VisitClockOutPage(mobileAppointmentBindable, evvVisit) { PageAnimation = new SlidePageAnimation() { Duration = AnimationDuration.Medium, Subtype = AnimationSubtype.FromBottom, Type = AnimationType.Slide } });
                // The reported duration is the number of seconds since the page's startTime.
                MessagingCenter.Send<object, PageViewedEventArgs>(this, "XamarinPageViewed", new PageViewedEventArgs(GetType().Name, "Successful", (DateTimeOffset.Now - startTime).TotalSeconds));
            }
            else
            {
                // On denial the visit stays saved but gets no clock-out stamp or workflow step.
                await NorrovioMessageBox.ShowAsync("Location Access Denied", "Can not continue.  Please manually grant permission via the device Settings application.", "Ok", "Font Awesome 5 Free-Solid-900", "\uF12A", (Color)Application.Current.Resources["AppValidationErrorColor"]);
            }

            IsEnabled = true;
        }

        private void VisitCommentsFocused(object sender, FocusEventArgs e)
        {
            FillerBoxView.IsVisible = true;
        }

        private async void VisitCommentsUnfocused(object sender, FocusEventArgs e)
        {
            // Comment text reaches evvVisit and is saved only when the editor loses focus, not
            // while typing.
            evvVisit.Comments = Comments;
            FillerBoxView.IsVisible = false;
            await SaveVisit();
        }

        #endregion Private methods
    }
}
