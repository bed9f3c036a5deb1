/*
 * Builds and maintains the validation cards on the visit validation page. InitializeValidations
 * loads the appointment details and then the validation criteria from local app data. It sets up
 * the clock-in, clock-out, missed/late, signature and task cards, then shows either the card
 * scroll view or a no-validations label. The two reason-tap handlers ask GetExceptionReason for a
 * coded reason and comment, store them on the task or the visit, mark the card documented, and
 * refresh the submit button. Both handlers read validationCriteria, which InitializeValidations
 * assigns.
 */
using FormsControls.Base;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Visuals;
using System;
using Xamarin.Forms;
using CodedEntry = Brirevia.Essentials.CareFabric.Cdm.Entities.CodedEntry;
using EvvAppointmentDetails = Brirevia.Essentials.CareFabric.Cdm.Entities.EvvAppointmentDetails;
using EvvValidationCriteria = Brirevia.Essentials.CareFabric.Cdm.Entities.EvvValidationCriteria;
using EvvVisitTask = Brirevia.Essentials.CareFabric.Cdm.Entities.EvvVisitTask;

namespace Brirevia.Evv.Pages
{
	public partial class VisitValidationPage : AnimationPage
	{
		private async void ValidationCriteriaRuleCard_ReasonTapped( object sender, EventArgs arg )
		{
			// Taps are handled only when the sender is a rule card bound to an EvvVisitTask;
			// anything else is ignored.
			if ( sender is ValidationCriteriaRuleCard ruleCard && ruleCard.BindingContext is EvvVisitTask visitTask )
			{
				// Comment entry is disabled if any level says so: the global configuration, the
				// criteria task rule, or the task code. A null anywhere along a chain counts as
				// not disabled because of the == true test.
				bool isCommentEntryDisabled = appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsVistExceptionCommentEntryDisabled == true || validationCriteria?.TaskRule?.IsCommentEntryDisabled == true || visitTask.TaskCode?.IsValidationCommentEntryDisabled == true;
				( CodedEntry reasonCode, string comments ) = await GetExceptionReason( ( visitTask.NotPerformedExceptionReasonCode, visitTask.NotPerformedExceptionReasonComments, "Task Exception", exceptionReasonCodes, isCommentEntryDisabled ) );
				// The returned pair always overwrites the stored values, so a null reason code
				// clears a previously documented reason.
				visitTask.NotPerformedExceptionReasonCode = reasonCode;
				visitTask.NotPerformedExceptionReasonComments = comments;
				// The card counts as documented only when a reason code exists; comments alone do
				// not count.
				ruleCard.IsReasonDocumented = reasonCode != null;
				SetSubmitButtonEnabledState();
			}
		}

		private async void PatientSignatureCard_ReasonTapped( object sender, EventArgs arg )
		{
			bool isCommentEntryDisabled = appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsVistExceptionCommentEntryDisabled == true || validationCriteria?.SignatureRule?.IsCommentEntryDisabled == true;
			( CodedEntry reasonCode, string comments ) = await GetExceptionReason( ( evvVisit.SignatureNotObtainedExceptionReasonCode, evvVisit.SignatureNotObtainedExceptionComments, "Signature Exception", validationCriteria?.SignatureRule?.ExceptionReasonCodes, isCommentEntryDisabled ) );
			evvVisit.SignatureNotObtainedExceptionReasonCode = reasonCode;
			evvVisit.SignatureNotObtainedExceptionComments = comments;
			PatientSignatureCard.IsReasonDocumented = reasonCode != null;
			SetSubmitButtonEnabledState();
		}

		private async void InitializeValidations()
		{
			BackButton.IsVisible = !isBecauseOfSyncLogic;
			ClientNameLabel.Text = mobileAppointmentBindable.ClientName;
			ServiceNameLabel.Text = mobileAppointmentBindable.ServiceDescription;
			// Clock-out shows only the time. A missing date on either side becomes an empty string
			// in the concatenation.
			AppointmentTimeRangeLabel.Text = evvVisit?.ClockInDetails?.UserDocumentedDate?.ToDateTimeFromSdkString()?.ToString( "M/d/yyyy h:mm tt" ) + " - " + evvVisit?.ClockOutDetails?.UserDocumentedDate?.ToDateTimeFromSdkString()?.ToString( "h:mm tt" );

			IResponse<EvvAppointmentDetails> appointmentDetailsResponse = await localDataService.GetAsync<EvvAppointmentDetails>( DataSourceType.App, "EvvAppointmentDetails", evvVisit?.AppointmentID?.ID );
			// If the details response is null or unsuccessful, card setup and visibility toggling
			// are skipped and only the submit state is refreshed.
			if ( appointmentDetailsResponse != null && appointmentDetailsResponse.WasSuccessful() )
			{
				IResponse<EvvValidationCriteria> validationCriteriaResponse = await localDataService.GetAsync<EvvValidationCriteria>( DataSourceType.App, "EvvValidationCriteria", appointmentDetailsResponse.Value?.EvvValidationCriteriaID?.ID );
				validationCriteria = validationCriteriaResponse?.Value;
				if ( validationCriteria != null )
				{
					// GetExceptionReason is passed as a delegate so each clock card can prompt for
					// its own reasons.
					ClockInCard.Init( this, evvVisit?.ClockInDetails, validationCriteria?.ClockInDetails, mobileAppointmentBindable.AtAddress, GetExceptionReason );
					ClockOutCard.Init( this, evvVisit?.ClockOutDetails, validationCriteria?.ClockOutDetails, mobileAppointmentBindable.AtAddress, GetExceptionReason );
					InitializeMissedOrLateCard();
					InitializePatientSignatureCard();
					// This call is awaited so it finishes before InitializeTasks runs.
					await InitializeTaskExceptionReasonCodes();
					InitializeTasks();
				}

				// This is evaluated even when the criteria are null, using whatever visibility the
				// cards already have.
				ValidationsScrollView.IsVisible = ClockInCard.IsVisible || ClockOutCard.IsVisible || PatientSignatureCard.IsVisible || TasksStackLayout.IsVisible;
				NoValidationsLabel.IsVisible = !ValidationsScrollView.IsVisible;
			}

			SetSubmitButtonEnabledState();
		}
	}
}
