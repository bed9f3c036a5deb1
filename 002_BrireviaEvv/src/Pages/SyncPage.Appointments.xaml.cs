/*
 * Pulls the staff member's appointments and upcoming schedule items from the remote service and
 * upserts them into the local app store, returning timed step results for the page to report. Each
 * method builds a date window from the persisted EVV configuration, makes one remote call keyed by
 * the current staff member and scope, then starts one upsert task per returned item and awaits
 * them together.
 */
using FormsControls.Base;
using Brirevia.Essentials;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using Brirevia.Essentials.Rigging;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Pages
{
    /// <summary>
    /// This is the main synchronization page for the Xamarin Forms application.
    /// </summary>
    public partial class SyncPage : AnimationPage
    {
        #region Synchronization Methods

        /// <summary>
        /// Gets the remote appointments and stores them locally.
        /// </summary>
        async Task<List<SynchronizationStepResult>> SynchronizeAppointmentsAsync()
        {
            // This method always returns two results: the remote fetch and the local store.
            var resultList = new List<SynchronizationStepResult>();

            /********* Get my appointments **********/
            var stepTimer = DateTimeOffset.Now;
            // With no configured range, FromValue and ToValue both fall back to 5, so the window
            // runs from now minus 5 days to now plus 5 days.
            var appointmentDateRange = new DateRange
            {
                FromDate = DateTimeOffset.Now.AddDays(-(appSettings.PersistedSettings?.CurrentEvvConfiguration?.AppointmentRangeInDays?.FromValue ?? 5)).ToSdkUtcString(false),
                ToDate = DateTimeOffset.Now.AddDays(appSettings.PersistedSettings?.CurrentEvvConfiguration?.AppointmentRangeInDays?.ToValue ?? 5).ToSdkUtcString(false)
            };

            var appointments = await remoteDataService.ListMobileAppointmentsAsync(
                new CareFabricID(null, appSettings.PersistedSettings?.CurrentStaffMemberID, appSettings.PersistedSettings?.Scope), appointmentDateRange);

            // The elapsed time covers building the date range and the remote call.
            resultList.Add(new SynchronizationStepResult("Get Remote Appointments", DateTimeOffset.Now - stepTimer, appointments.WasSuccessful(), appointments.Message));

            /********** Store my local appointments ********/
            stepTimer = DateTimeOffset.Now;
            // Storing is skipped when the fetch failed, returned a null list or returned no items,
            // but the store step is still recorded below.
            if (appointments.WasSuccessful() && appointments.Value?.Count > 0)
            {
                var updateAppointmentTasks = new List<Task>();
                foreach (var mobileAppointment in appointments.Value)
                {
                    // Each appointment gets its own Task.Run, so the writes run concurrently,
                    // keyed by AppointmentID.ID.
                    updateAppointmentTasks.Add(Task.Run(async () => await localDataService.UpsertAsync(DataSourceType.App, "MobileAppointments", mobileAppointment, mobileAppointment.AppointmentID.ID)));
                }
                await WaitForAllTasksToComplete(updateAppointmentTasks);
            }
            // Recorded as successful with no message, even when nothing was stored.
            resultList.Add(new SynchronizationStepResult("Store Local Appointments", DateTimeOffset.Now - stepTimer, true, null));

            return resultList;
        }

        /// <summary>
        /// Gets the remote upcoming schedule and stores it locally.
        /// </summary>
        async Task<List<SynchronizationStepResult>> SynchronizeUpcomingScheduleAsync()
        {
            var resultList = new List<SynchronizationStepResult>();

            /********* Get upcoming schedule **********/
            var stepTimer = DateTimeOffset.Now;
            // This window starts from today's date rather than the current time. It defaults to 0
            // days back and 30 forward, so FromValue 2 with ToValue 30 spans today minus 2 to
            // today plus 30.
            var upcomingScheduleRange = new DateRange
            {
                FromDate = DateTime.Today.AddDays(-appSettings.PersistedSettings.CurrentEvvConfiguration?.UpcomingScheduleRangeInDays?.FromValue ?? 0).ToSdkUtcString(false),
                ToDate = DateTime.Today.AddDays(appSettings.PersistedSettings.CurrentEvvConfiguration?.UpcomingScheduleRangeInDays?.ToValue ?? 30).ToSdkUtcString(false)
            };

            var scheduleItems = await remoteDataService.SelectMobileUpcomingScheduleAsync(
                new CareFabricID(null, appSettings.PersistedSettings.CurrentStaffMemberID, appSettings.PersistedSettings.Scope), upcomingScheduleRange);

            resultList.Add(new SynchronizationStepResult("Get Remote Upcoming Schedule", DateTimeOffset.Now - stepTimer, scheduleItems.WasSuccessful(), scheduleItems.Message));

            /********** Store my upcoming schedule ********/
            if (scheduleItems.WasSuccessful() && scheduleItems.Value?.Count > 0)
            {
                // This timer starts only inside the branch, so the fetch result above times the
                // remote call alone.
                stepTimer = DateTimeOffset.Now;
                var updateScheduleTasks = new List<Task>();
                foreach (var scheduleItem in scheduleItems.Value)
                {
                    // Unlike appointments, schedule items are upserted without an explicit key
                    // argument.
                    updateScheduleTasks.Add(Task.Run(async () => await localDataService.UpsertAsync(DataSourceType.App, "ScheduleItem", scheduleItem)));
                }
                await WaitForAllTasksToComplete(updateScheduleTasks);

                // This result is added only when items were fetched, so the list can hold just one
                // entry; it reuses the fetch's success flag and message.
                resultList.Add(new SynchronizationStepResult("Store Local Upcoming Schedule Items", DateTimeOffset.Now - stepTimer, scheduleItems.WasSuccessful(), scheduleItems.Message));
            }

            return resultList;
        }

        #endregion
    }
}
