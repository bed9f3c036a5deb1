/*
 * Part of the visit-in-progress page: it builds task bindables from the current EVV configuration,
 * refreshes the visit duration on each timer tick, and lets the user correct the actual clock-in
 * time. The clock-in handler opens a date-time picker and rejects the chosen time if it is in the
 * future, more than seven days old, on a different day from the scheduled start when that rule is
 * enforced, or inside a submitted session when overlaps are enforced. An accepted time is written
 * to the visit's clock-in details, shown in the label and saved.
 */
using FormsControls.Base;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Extended.Visuals;
using Brirevia.Evv.Bindables;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Visuals;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using SC = System.Collections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Pages
{
    public partial class VisitInProgressPage : AnimationPage
    {
        public static readonly BindableProperty CommentsProperty = BindableProperty.Create(nameof(Comments), typeof(string), typeof(VisitInProgressPage), null, BindingMode.TwoWay);

        private EvvTaskBindable CreateTaskBindable(EvvVisitTask visitTask)
        {
            // When settings or the configuration are missing, comment entry stays enabled and task
            // notes are cut to 100 characters for display.
            bool isCommentEntryDisabled = appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsVistTaskCommentEntryDisabled ?? false;
            int maximumNoteCharacters = appSettings?.PersistedSettings?.CurrentEvvConfiguration?.MaximumTaskNoteCharactersToDisplay ?? 100;
            return new EvvTaskBindable(visitTask, SaveChangeToEvvVisit, isCommentEntryDisabled, maximumNoteCharacters);
        }

        private bool OnVisitTimerTick()
        {
            // The same flag gates the update and is returned, so once it is false no update is
            // queued and false goes back to the caller.
            if (isTimerEnabled)
            {
                // The duration update touches the UI, so it is queued on the main thread rather
                // than run on the tick's thread.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(UpdateVisitDuration);
            }
            return isTimerEnabled;
        }

        private async void OnActualVisitTimeButtonClicked(object sender, EventArgs e)
        {
            // Without a parseable documented clock-in date there is nothing to edit; this exits
            // before the page is disabled.
            if (!evvVisit.ClockInDetails.UserDocumentedDate.ToDateTimeOffsetFromSdkString().HasValue)
            {
                return;
            }

            // The page is disabled so a second tap cannot open another picker; the finally block
            // turns it back on after every early return.
            IsEnabled = false;
            try
            {
                DateTimeOffset initialTime = evvVisit.ClockInDetails.UserDocumentedDate.ToDateTimeOffsetFromSdkString().Value;
                // Only the global setting decides the picker's starting value; the per-appointment
                // override is applied later, to the validation.
                if (appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsClockInDayMustMatchScheduledStartDayEnforced == true)
                {
                    if (mobileAppointmentBindable.StartDate.Date != initialTime.Date)
                    {
                        initialTime = new DateTimeOffset(mobileAppointmentBindable.StartDate);
                    }
                }

                var response = await NorrovioDateTimePicker.ShowAsync(initialTime, "Actual Clock In");
                if (!response.WasSuccessful())
                {
                    return;
                }

                if (response.Value > DateTime.Now)
                {
                    await NorrovioMessageBox.ShowAsync("Warning", "Actual time cannot be in the future.  Please re-enter the time.", "Ok");
                    return;
                }

                // For example, a time picked 8 days ago is rejected, while one 6 days ago passes.
                if (response.Value < DateTimeOffset.Now.AddDays(-7d))
                {
                    await NorrovioMessageBox.ShowAsync("Warning", "Actual time cannot be more than 7 days in the past.  Please re-enter the time.", "Ok");
                    return;
                }

                bool isDayMatchEnforced = appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsClockInDayMustMatchScheduledStartDayEnforced ?? false;
                // An appointment override with a value, true or false, replaces the global
                // setting.
                if (mobileAppointmentBindable.MobileAppointment?.ConfigurationOverrides?.IsClockInDayMustMatchScheduledStartDayEnforced.HasValue == true)
                {
                    isDayMatchEnforced = mobileAppointmentBindable.MobileAppointment.ConfigurationOverrides.IsClockInDayMustMatchScheduledStartDayEnforced.Value;
                }

                if (isDayMatchEnforced && mobileAppointmentBindable.StartDate.Date != response.Value.Date)
                {
                    await NorrovioMessageBox.ShowAsync("Warning", "Actual day must match the scheduled start day.  Please re-enter the time.", "Ok");
                    return;
                }

                var submissions = await localDataService.GetAllAsync<VisitSubmissionDetails>(DataSourceType.Messages, "Messages.Details");
                // The && short-circuits, so submitted sessions are checked for overlap only when
                // enforcement is on.
                if (appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsOverlappingClockInTimesEnforced == true
                    && submissions.Value.CheckIfDateIsWithin(response.Value.DateTime))
                {
                    await NorrovioMessageBox.ShowAsync("Warning", "The start time you entered occurs within the duration of a submitted session. Please update the start time.", "Ok");
                    return;
                }

                // The flag is only ever set here, so re-picking the original time does not clear
                // an earlier alteration.
                if (evvVisit.ClockInDetails.UserDocumentedDate.ToDateTimeOffsetFromSdkString().Value != response.Value)
                {
                    evvVisit.ClockInDetails.DidUserAlterDateOrTime = true;
                }

                // The stored value is an SDK UTC string built from the DateTime part, while the
                // label shows a local month/day/year and 12-hour format.
                evvVisit.ClockInDetails.UserDocumentedDate = response.Value.DateTime.ToSdkUtcString(false);
                ActualVisitTimeLabel.Text = response.Value.DateTime.ToString("M/d/yyyy h:mm tt");
                await SaveVisit();
            }
            finally
            {
                IsEnabled = true;
            }
        }
    }
}
