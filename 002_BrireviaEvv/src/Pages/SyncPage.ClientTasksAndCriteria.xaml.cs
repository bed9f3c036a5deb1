/*
 * Copies client tasks and EVV validation criteria from the remote service into the local app
 * store. Each method times each step with DateTimeOffset.Now, adds one SynchronizationStepResult
 * per step, and returns the list it has built so far when a read returns nothing. Local records
 * choose what is fetched: stored client summaries supply client IDs, and incomplete EVV
 * appointments supply appointment IDs. Writes run in parallel on the thread pool and are awaited
 * together before the store step is recorded.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brirevia.Evv.Interfaces;
using Xamarin.Forms.Xaml;
using FormsControls.Base;
using Brirevia.Evv.Enumerations;
using System.Linq;
using Brirevia.Essentials;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.Rigging;
using Brirevia.Evv.Rigging;

namespace Brirevia.Evv.Pages
{
    public partial class SyncPage : AnimationPage
    {
        /// <summary>
        /// SyncMobileClientTasks
        /// </summary>
        private async Task<List<SynchronizationStepResult>> SyncMobileClientTasks()
        {
            var returnValue = new List<SynchronizationStepResult>();
            var start = DateTimeOffset.Now;
            var localClientSummariesResults = await localDataService.GetAllAsync<ClientSummary>(DataSourceType.App, "ClientSummaries");
            // The result is added whether or not the read succeeded, and the service message is
            // passed as the error message even on success.
            returnValue.Add(new SynchronizationStepResult(name: "Get Local Client Summaries", processTimeSpan: DateTimeOffset.Now - start, wasSuccessful: localClientSummariesResults.WasSuccessful(), errorMessage: localClientSummariesResults.Message));

            if (localClientSummariesResults.WasSuccessful())
            {
                // A null or empty summary list ends the method with only the local-read result in
                // the list.
                if (localClientSummariesResults.Value?.Count > 0)
                {
                    start = DateTimeOffset.Now;
                    // The remote call gets every stored client's ID, so three local summaries send
                    // three IDs.
                    var remoteMobileClientTasks = await remoteDataService.ListMobileClientTaskAsync(clientIDs: localClientSummariesResults.Value.Select(s => s.ClientID).ToList());
                    returnValue.Add(new SynchronizationStepResult(name: "Get Remote Mobile Client Tasks", processTimeSpan: DateTimeOffset.Now - start, wasSuccessful: remoteMobileClientTasks.WasSuccessful(), errorMessage: remoteMobileClientTasks.Message));

                    if (remoteMobileClientTasks.WasSuccessful())
                    {
                        if (remoteMobileClientTasks.Value?.Count > 0)
                        {
                            start = DateTimeOffset.Now;
                            var tasks = new List<Task>();
                            foreach (var evvClientTask in remoteMobileClientTasks.Value)
                            {
                                // Each upsert gets its own thread-pool task so writes overlap; the
                                // foreach variable is a fresh copy per iteration, so each lambda
                                // sees its own item.
                                tasks.Add(Task.Run(async () =>
                                {
                                    // The key is the client's ID, so tasks that share a ClientID
                                    // are written under the same key.
                                    await localDataService.UpsertAsync(dataSourceType: DataSourceType.App, collectionName: "ClientTasks", value: evvClientTask, id: evvClientTask.ClientID.ID);
                                }));
                            }
                            await WaitForAllTasksToComplete(tasks: tasks);
                            
                            // Success is fixed to true here; if an upsert throws, the await above
                            // throws first and this result is never added.
                            returnValue.Add(new SynchronizationStepResult(name: "Store Local Mobile Client Tasks", processTimeSpan: DateTimeOffset.Now - start, wasSuccessful: true, errorMessage: null));
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// SyncValidationCriterias
        /// </summary>
        private async Task<List<SynchronizationStepResult>> SyncValidationCriterias()
        {
            var returnValue = new List<SynchronizationStepResult>();
            var start = DateTimeOffset.Now;
            var localMobileAppointmentResults = await localDataService.GetAllAsync<MobileAppointment>(DataSourceType.App, "MobileAppointments");
            returnValue.Add(new SynchronizationStepResult(name: "Get Local Mobile Appointments", processTimeSpan: DateTimeOffset.Now - start, wasSuccessful: localMobileAppointmentResults.WasSuccessful(), errorMessage: localMobileAppointmentResults.Message));

            // Unlike the client-task sync, the local read's success is not checked, only whether
            // it returned any appointments.
            if (localMobileAppointmentResults.Value?.Count > 0)
            {
                // Only EVV appointments that are not completed are kept; if none match, an empty
                // ID list is still sent to the remote call.
                var evvAppointments = localMobileAppointmentResults.Value.Where(w => w.IsEvv && !w.IsCompleted);
                start = DateTimeOffset.Now;
                var remoteEvvValidationCriteria = await remoteDataService.ListEvvValidationCriteriaAsync(appointmentIDs: evvAppointments.Select(s => s.AppointmentID).ToList());

                returnValue.Add(new SynchronizationStepResult(name: "Get Remote Evv Validation Criterias", processTimeSpan: DateTimeOffset.Now - start, wasSuccessful: remoteEvvValidationCriteria.WasSuccessful(), errorMessage: remoteEvvValidationCriteria.Message));

                if (remoteEvvValidationCriteria.WasSuccessful())
                {
                    var tasks = new List<Task>();

                    // The timer is reset once before both loops, so the store step's time covers
                    // writing both collections.
                    start = DateTimeOffset.Now;
                    // Item1 holds appointment details keyed by AppointmentID; Item2 holds
                    // validation criteria keyed by their own criteria ID.
                    if (remoteEvvValidationCriteria.Value.Item1?.Count > 0)
                    {
                        foreach (var appointmentDetail in remoteEvvValidationCriteria.Value.Item1)
                        {
                            tasks.Add(Task.Run(async () =>
                            {
                                await localDataService.UpsertAsync(dataSourceType: DataSourceType.App, collectionName: "EvvAppointmentDetails", value: appointmentDetail, id: appointmentDetail.AppointmentID.ID);
                            }));
                        }
                    }

                    if (remoteEvvValidationCriteria.Value.Item2?.Count > 0)
                    {
                        foreach (var validationCriteria in remoteEvvValidationCriteria.Value.Item2)
                        {
                            tasks.Add(Task.Run(async () =>
                            {
                                await localDataService.UpsertAsync(dataSourceType: DataSourceType.App, collectionName: "EvvValidationCriteria", value: validationCriteria, id: validationCriteria.EvvValidationCriteriaID.ID);
                            }));
                        }
                    }

                    // All writes from both collections are awaited together; an exception from any
                    // of them propagates and skips the store result.
                    await WaitForAllTasksToComplete(tasks: tasks);

                    returnValue.Add(new SynchronizationStepResult(name: "Store Local Evv Validation Criterias", processTimeSpan: DateTimeOffset.Now - start, wasSuccessful: true, errorMessage: null));
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Awaits every task in the list; an empty list completes at once.
        /// </summary>
        private async Task WaitForAllTasksToComplete(List<Task> tasks)
        {
            await Task.WhenAll(tasks: tasks);
        }

    }
}
