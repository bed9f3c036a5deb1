using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FormsControls.Base;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Extensions;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Services;
using Brirevia.Evv.Visuals;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Syncfusion.SfBusyIndicator.XForms;
using Xamarin.Forms;

namespace Brirevia.Evv.Pages
{
    public partial class VisitValidationPage
    {
        /// <summary>
        /// Async void handler for the late/missed card's command. The page is disabled while the
        /// reason page is open so the card cannot be tapped again. The try/finally makes sure the
        /// page is re-enabled even if the reason page throws.
        /// </summary>
        private async void OnGetMissedOrLateReasonAndAction()
        {
            IsEnabled = false;

            try
            {
                // Only one of the late or missed rules applies to a visit. The same flag picks
                // which card SetupScreen builds, so the codes edited here always match the card
                // being shown.
                if (IsLateRuleEnforced)
                {
                    var (reasonCode, actionCode, _) = await VisitTaskExceptionReasonPage.DisplayReasonAndActionPage(
                        Navigation,
                        evvVisit.LateVisitReasonCode,
                        evvVisit.LateVisitActionCode,
                        null,
                        "Late Reason and Action",
                        validationCriteria.LateVisitRule.ReasonCodes.OrderBy(o => o.DisplayName).ToList(),
                        validationCriteria.LateVisitRule.ActionCodes.OrderBy(o => o.DisplayName).ToList(),
                        true);

                    // The returned codes are written back unconditionally, so whatever the reason
                    // page returns replaces the previous late reason and action.
                    evvVisit.LateVisitReasonCode = reasonCode;
                    evvVisit.LateVisitActionCode = actionCode;
                }
                else
                {
                    var (reasonCode, actionCode, _) = await VisitTaskExceptionReasonPage.DisplayReasonAndActionPage(
                        Navigation,
                        evvVisit.MissedVisitReasonCode,
                        evvVisit.MissedVisitActionCode,
                        null,
                        "Missed Reason and Action",
                        validationCriteria.MissedVisitRule.ReasonCodes.OrderBy(o => o.DisplayName).ToList(),
                        validationCriteria.MissedVisitRule.ActionCodes.OrderBy(o => o.DisplayName).ToList(),
                        true);

                    evvVisit.MissedVisitReasonCode = reasonCode;
                    evvVisit.MissedVisitActionCode = actionCode;
                }

                // The card's documented state and the submit button must be refreshed after every
                // edit, or submit could stay enabled or disabled on stale data.
                MissedOrLateCard.IsReasonDocumented = IsLateOrMissedVisitDocumented;
                SetSubmitButtonEnabledState();
            }
            finally
            {
                IsEnabled = true;
            }
        }

        private async void OnGetPatientSignatureReason()
        {
            // Nothing is changed unless the worker confirms. Answering No leaves the signature
            // state as it was.
            if (await DisplayAlert(
                "Need Confirmation",
                "The patient has not signed the visit. Are you sure you want to set the patient signature status to pending the patient's signature?",
                "Yes", "No") == false)
            {
                return;
            }

            IsEnabled = false;
            // Pending-reason mode is switched on before the reason page opens and stays on even if
            // no reason is picked afterwards.
            patientSignature.PendingPatientSignatureReasonEnabled = true;

            // The visitPatientSignatureRule will contain source TV for task validation and the corresponding criteria for the
            // patient signature validation.
            var currentRule = validationCriteria.PatientSignatureRule;
            // A visit-level patient signature rule, when present, takes priority over the general
            // one.
            if (validationCriteria.VisitPatientSignatureRule != null)
            {
                currentRule = validationCriteria.VisitPatientSignatureRule;
            }

            var (reasonCode, actionCode, comment) = await VisitTaskExceptionReasonPage.DisplayReasonAndActionPage(
                Navigation,
                patientSignature.PendingPatientSignatureReason,
                patientSignature.PendingPatientSignatureAction,
                null,
                "Pending Signature Reason",
                currentRule.ReasonCodes.OrderBy(o => o.DisplayName).ToList(),
                currentRule.ActionCodes.OrderBy(o => o.DisplayName).ToList());

            // Unlike the late/missed handler, re-enabling is not in a finally block, so an
            // exception from the reason page leaves the page disabled.
            IsEnabled = true;

            patientSignature.PendingPatientSignatureReason = reasonCode;
            patientSignature.PendingPatientSignatureAction = actionCode;

            PatientSignatureRuleCard.IsReasonDocumented = IsPatientSignatureReasonDocumented;
            SetSubmitButtonEnabledState();
        }

        private async void OnGetTaskReason(object obj)
        {
            if (await DisplayAlert(
                "Need Confirmation",
                "Are you sure you want to set this task status to not completed and provide a reason why it was not completed?",
                "Yes", "No") == false)
            {
                return;
            }

            // The command parameter must be a task paired with its exception criteria. Anything
            // else is ignored, but only after the worker has already confirmed.
            if(!(obj is ValueTuple<EvvTask, EvvValidationTaskExceptionReason> taskAndCriteria))
            {
                return;
            }

            // This local validationCriteria hides the page-level field of the same name within
            // this method.
            var (cmsTask, validationCriteria) = taskAndCriteria;

            IsEnabled = false;
            cmsTask.NotCompletedReasonEnabled = true;

            var (reasonCode, actionCode, comment) = await VisitTaskExceptionReasonPage.DisplayReasonAndActionPage(
                Navigation,
                cmsTask.NotCompletedReason,
                cmsTask.NotCompletedAction,
                cmsTask.NotCompletedComment,
                "Not Completed Reason",
                validationCriteria.ReasonCodes.OrderBy(o => o.DisplayName).ToList(), 
                validationCriteria.ActionCodes.OrderBy(o => o.DisplayName).ToList(),
                !string.IsNullOrEmpty(validationCriteria.EnforcedComment));

            IsEnabled = true;

            cmsTask.NotCompletedReason = reasonCode;
            cmsTask.NotCompletedAction = actionCode;
            cmsTask.NotCompletedComment = comment;

            TasksRuleCard.IsReasonDocumented = IsTasksReasonDocumented;
            SetSubmitButtonEnabledState();
        }

        private async Task SaveVisit()
        {
            // Keyed by appointment ID in the EvvVisits collection, so saving the same visit again
            // overwrites its earlier record rather than adding a copy.
            await localDataService.UpsertAsync(DataSourceType.App, "EvvVisits", evvVisit, evvVisit.AppointmentID.ID);
        }

        private async void SetupScreen()
        {
            // Short delay before the cards are built and the busy indicator is shown.
            await Task.Delay(500);

            var page = this as VisitValidationPage;
            page.LoadingIndicator.IsBusy = true;

            List<GetMissedOrLateReasonAndAction> getMissedLateReasonAndActions;
            // Exactly one action row is built, labelled Late in orange or Missed in red, showing
            // any reason already recorded.
            if (IsLateRuleEnforced)
            {
                getMissedLateReasonAndActions = new List<GetMissedOrLateReasonAndAction>
                {
                    new GetMissedOrLateReasonAndAction { ReasonDescription = "Late", Reason = evvVisit.LateVisitReasonCode?.DisplayName, ActionColor = Color.Orange, ActionCommand = new Command(OnGetMissedOrLateReasonAndAction) }
                };
                MissedOrLateCard.ActionGroup(getMissedLateReasonAndActions);
            }
            else
            {
                getMissedLateReasonAndActions = new List<GetMissedOrLateReasonAndAction>
                {
                    new GetMissedOrLateReasonAndAction { ReasonDescription = "Missed", Reason = evvVisit.MissedVisitReasonCode?.DisplayName, ActionColor = Color.Red, ActionCommand = new Command(OnGetMissedOrLateReasonAndAction) }
                };
                MissedOrLateCard.ActionGroup(getMissedLateReasonAndActions);
            }


            // Manual location entry is not offered for clock-in or clock-out on this page.
            clockInLocation.ActionGroup(new GetClockInActionGroup { ManualLocationCommand = null });
            clockOutLocation.ActionGroup(new GetClockOutActionGroup { ManualLocationCommand = null });

            // The supervisor print and signature commands do nothing here.
            supervisorSignature.ActionGroup(new GetSupervisorSignatureActionGroup
            {
                PrintServiceCommand = new Command(() => { }),
                SupervisorSignatureCommand = new Command(() => { })
            });

            // The popups are shown through the main thread because they are UI work started from a
            // command callback.
            patientSignature.ActionGroup(new GetPatientSignatureActionGroup { PatientSignatureReasonCommand = new Command(() => Device.BeginInvokeOnMainThread(ShowPendingPatientSignatureReasonPopup)) });
            tasks.ActionGroup(new GetTasksActionGroup { TasksActionReasonCommand = new Command((obj) => Device.BeginInvokeOnMainThread(() => ShowTaskNotCompletedReasonPopup(obj))) });
            tasks.ValidationList(tasks.tasksValidationTemplates);

            page.LoadingIndicator.IsBusy = false;
        }

        private async void SubmitVisitTapped(object sender, EventArgs e)
        {
            await SubmitVisit();
        }
    }
}
