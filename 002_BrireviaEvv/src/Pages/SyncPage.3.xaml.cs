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
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyncPage : AnimationPage
    {
        private readonly ILocalDataService localDataService;
        private readonly IRemoteDataService remoteDataService;

        /// <summary>
        /// SyncMobileClientTasks
        /// </summary>
        private async Task<List<SynchronizationStepResult>> SyncMobileClientTasks()
        {
            var returnValue = new List<SynchronizationStepResult>();
            var start = DateTimeOffset.Now;
            var localClientSummariesResults = await localDataService.GetAllAsync<ClientSummary>(DataSourceType.App, "ClientSummaries");
            returnValue.Add(new SynchronizationStepResult(stepName: "Get Local Client Summaries", duration: DateTimeOffset.Now - start, wasSuccessfull: localClientSummariesResults.WasSuccessful(), message: localClientSummariesResults.Message));

            if (localClientSummariesResults.WasSuccessful())
            {
                if (localClientSummariesResults.Value?.Count > 0)
                {
                    start = DateTimeOffset.Now;
                    var remoteMobileClientTasks = await remoteDataService.ListMobileClientTaskAsync(clientIDs: localClientSummariesResults.Value.Select(s => s.ClientID).ToList());
                    returnValue.Add(new SynchronizationStepResult(stepName: "Get Remote Mobile Client Tasks", duration: DateTimeOffset.Now - start, wasSuccessfull: remoteMobileClientTasks.WasSuccessful(), message: remoteMobileClientTasks.Message));

                    if (remoteMobileClientTasks.WasSuccessful())
                    {
                        if (remoteMobileClientTasks.Value?.Count > 0)
                        {
                            start = DateTimeOffset.Now;
                            var tasks = new List<Task>();
                            foreach (var evvClientTask in remoteMobileClientTasks.Value)
                            {
                                tasks.Add(Task.Run(async () =>
                                {
                                    // Keyed by client ID, so a later task for the same client
                                    // overwrites an earlier one in the same batch, and which one
                                    // survives depends on task scheduling.
                                    await localDataService.UpsertAsync(dataSourceType: DataSourceType.App, resourceName: "ClientTasks", entity: evvClientTask, id: evvClientTask.ClientID.ID);
                                }));
                            }
                            // If any upsert throws, this await rethrows and the "Store" result is
                            // never added; the step is only ever recorded as successful.
                            await WaitForAllTasksToComplete(tasks: tasks);
                            
                            returnValue.Add(new SynchronizationStepResult(stepName: "Store Local Mobile Client Tasks", duration: DateTimeOffset.Now - start, wasSuccessfull: true, message: null));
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
            returnValue.Add(new SynchronizationStepResult(stepName: "Get Local Mobile Appointments", duration: DateTimeOffset.Now - start, wasSuccessfull: localMobileAppointmentResults.WasSuccessful(), message: localMobileAppointmentResults.Message));

            // Unlike the client task sync, this does not check that the local read succeeded; a
            // failed read with no value skips the remote call and returns just the one failed
            // result.
            if (localMobileAppointmentResults.Value?.Count > 0)
            {
                // Lazy filter, enumerated once by the Select below. If no appointment matches, the
                // remote call is still made with an empty ID list.
                var evvAppointments = localMobileAppointmentResults.Value.Where(w => w.IsEvv && !w.IsCompleted);
                start = DateTimeOffset.Now;
                var remoteEvvValidationCriteria = await remoteDataService.ListEvvValidationCriteriaAsync(mobileAppointmentIDs: evvAppointments.Select(s => s.AppointmentID).ToList());

                returnValue.Add(new SynchronizationStepResult(stepName: "Get Remote Evv Validation Criterias", duration: DateTimeOffset.Now - start, wasSuccessfull: remoteEvvValidationCriteria.WasSuccessful(), message: remoteEvvValidationCriteria.Message));

                if (remoteEvvValidationCriteria.WasSuccessful())
                {
                    var tasks = new List<Task>();

                    // One timer covers both stores, since details and criteria upserts all run
                    // concurrently and are awaited together.
                    start = DateTimeOffset.Now;
                    // Item1 holds appointment details and Item2 holds validation criteria. Each is
                    // skipped when null or empty, so an empty reply still records a successful
                    // store step.
                    if (remoteEvvValidationCriteria.Value.Item1?.Count > 0)
                    {
                        foreach (var appointmentDetail in remoteEvvValidationCriteria.Value.Item1)
                        {
                            tasks.Add(Task.Run(async () =>
                            {
                                // Keyed by appointment ID, so each refresh replaces the stored
                                // details for that appointment.
                                await localDataService.UpsertAsync(dataSourceType: DataSourceType.App, resourceName: "EvvAppointmentDetails", entity: appointmentDetail, id: appointmentDetail.AppointmentID.ID);
                            }));
                        }
                    }

                    if (remoteEvvValidationCriteria.Value.Item2?.Count > 0)
                    {
                        foreach (var validationCriteria in remoteEvvValidationCriteria.Value.Item2)
                        {
                            tasks.Add(Task.Run(async () =>
                            {
                                await localDataService.UpsertAsync(dataSourceType: DataSourceType.App, resourceName: "EvvValidationCriteria", entity: validationCriteria, id: validationCriteria.EvvValidationCriteriaID.ID);
                            }));
                        }
                    }

                    await WaitForAllTasksToComplete(tasks: tasks);

                    returnValue.Add(new SynchronizationStepResult(stepName: "Store Local Evv Validation Criterias", duration: DateTimeOffset.Now - start, wasSuccessfull: true, message: null));
                }
            }

            return returnValue;
        }

        private async Task WaitForAllTasksToComplete(List<Task> tasks)
        {
            await Task.WhenAll(tasks: tasks);
        }

    }
}
