/*
 * Handles the visit validation page's commands against the shared evvVisit and validationCriteria.
 * The late or missed handler opens a reason-and-action picker and writes the chosen codes onto the
 * visit. It then refreshes the card and the submit button from those codes. The signature and task
 * commands reuse the existing tap handlers, and SaveVisit writes the visit to the local app store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FormsControls.Base;
using Brirevia.Evv.Enumerations;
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
        /// Being async void, any exception escaping here is not observable by a caller; the finally
        /// still restores the page.
        /// </summary>
        private async void OnGetMissedOrLateReasonAndAction()
        {
            // Blocks input on the whole page while the picker is open; the finally block
            // re-enables it even if the picker throws.
            IsEnabled = false;

            try
            {
                // Only one of the late or missed rules applies to a visit. The same flag picks
                // which card InitializeMissedOrLateCard shows, so the codes edited here always
                // match the card being shown.
                if (IsLateRuleEnforced)
                {
                    // Reason and action options are sorted by display name before being shown, and
                    // the picker's third returned value is discarded.
                    var (reasonCode, actionCode, _) = await VisitTaskExceptionReasonPage.DisplayReasonAndActionPage(
                        Navigation,
                        evvVisit.LateVisitReasonCode,
                        evvVisit.LateVisitActionCode,
                        null,
                        "Late Reason and Action",
                        validationCriteria.LateVisitRule.ReasonCodes.OrderBy(o => o.DisplayName).ToList(),
                        validationCriteria.LateVisitRule.ActionCodes.OrderBy(o => o.DisplayName).ToList(),
                        true);

                    // The codes are only changed in memory here; nothing in this method persists
                    // them.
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

                // Must run after the codes are assigned, since the documented state and submit
                // enablement are read from them.
                MissedOrLateCard.IsReasonDocumented = IsLateOrMissedVisitDocumented;
                SetSubmitButtonEnabledState();
            }
            finally
            {
                IsEnabled = true;
            }
        }

        private void OnGetPatientSignatureReason()
        {
            // Routes the command through the card's tap handler, so both paths share one
            // implementation.
            PatientSignatureCard_ReasonTapped(PatientSignatureCard, EventArgs.Empty);
        }

        private void OnGetTaskReason(object ruleCard)
        {
            // The card that raised the command is passed on as the sender, so the handler knows
            // which rule it is for.
            ValidationCriteriaRuleCard_ReasonTapped(ruleCard, EventArgs.Empty);
        }

        private async Task SaveVisit()
        {
            // Keyed by the appointment ID in the "EvvVisits" set, so saving again replaces that
            // visit's record.
            await localDataService.UpsertAsync(DataSourceType.App, "EvvVisits", evvVisit, evvVisit.AppointmentID.ID);
        }
    }
}
