/*
 * A Xamarin.Forms page that shows the validation results of a recorded visit as cards and enables
 * the submit button only when every enforced exception has a documented reason. The cards cover
 * clock-in and clock-out distance and time, patient signature, a late or missed start, and each
 * task. The constructor resolves services from the app container, works out how many minutes the
 * user-documented clock-in fell after the scheduled start, builds the XAML view, and then calls
 * InitializeValidations. IsMissedRuleEnforced and IsLateRuleEnforced compare that minute figure
 * with the criteria's thresholds, and the card initializers and SetSubmitButtonEnabledState read
 * those flags. SetSubmitButtonEnabledState and BackTapped both await SaveVisit before they act.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FormsControls.Base;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Events;
using Brirevia.Evv.Bindables;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Services;
using Brirevia.Evv.Visuals;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitValidationPage : AnimationPage
    {
        private readonly IAppLogger appLogger;
        private readonly IAppSettings appSettings;
        /// <summary>
        /// Minutes from the appointment's scheduled start to the user-documented clock-in. A
        /// positive value means the clock-in came after the scheduled start.
        /// </summary>
        private readonly double differenceFromScheduleStartToActualStartInMinutes;
        private readonly EvvVisit evvVisit;
        private readonly bool isBecauseOfSyncLogic;
        private readonly ILocalDataService localDataService;
        private readonly MobileAppointmentBindable mobileAppointmentBindable;
        private readonly ISerializer serializer;
        private readonly DateTime startTime;
        private readonly SystemService systemService;
        /// <summary>
        /// Merged task exception reason codes with no repeated Code across sources.
        /// AddExtraTaskExceptionReasonCodes reads this list inside its filter, so it must be
        /// non-null before the first merge.
        /// </summary>
        private List<ValidationCodedEntry> exceptionReasonCodes;
        /// <summary>
        /// When this is null, SetSubmitButtonEnabledState enables submit without checking any rule.
        /// </summary>
        private EvvValidationCriteria validationCriteria;

        public VisitValidationPage(MobileAppointmentBindable mobileAppointmentBindable, EvvVisit evvVisit, bool isBecauseOfSyncLogic = false)
        {
            this.mobileAppointmentBindable = mobileAppointmentBindable;
            this.evvVisit = evvVisit;
            this.isBecauseOfSyncLogic = isBecauseOfSyncLogic;
            this.appLogger = AppInfrastructure.Container.GetInstance<IAppLogger>();
            this.appSettings = AppInfrastructure.Container.GetInstance<IAppSettings>();
            this.localDataService = AppInfrastructure.Container.GetInstance<ILocalDataService>();
            this.serializer = AppInfrastructure.Container.GetInstance<ISerializer>();
            this.systemService = AppInfrastructure.Container.GetInstance<SystemService>();
            this.GetMissedOrLateReasonAndActionCommand = new Command(this.OnGetMissedOrLateReasonAndAction);
            this.GetPatientSignatureReasonCommand = new Command(this.OnGetPatientSignatureReason);
            this.GetTaskReasonCommand = new Command(this.OnGetTaskReason);
            // Stays -1 when no clock-in date parses, and both rule checks require a positive
            // difference, so neither the late rule nor the missed rule can apply.
            this.differenceFromScheduleStartToActualStartInMinutes = -1;
            if (evvVisit?.ClockInDetails?.UserDocumentedDate?.ToDateTimeFromSdkString() != null)
            {
                // Example: scheduled at 9:00 with a documented clock-in at 9:20 gives 20; a
                // clock-in at 8:50 gives -10.
                this.differenceFromScheduleStartToActualStartInMinutes = (evvVisit.ClockInDetails.UserDocumentedDate.ToDateTimeFromSdkString().Value - this.mobileAppointmentBindable.StartDate).TotalMinutes;
            }
            // This creates the named cards, labels and SubmitVisitButton that the rest of the page
            // writes to, so it must run before the validation setup on the next lines.
            this.InitializeComponent();
            // BackTapped reports the seconds elapsed since this moment in its page-viewed message.
            this.startTime = DateTime.Now;
            this.InitializeValidations();
        }

        /// <summary>
        /// The hardware back button goes through BackTapped so the visit is saved first. Returning
        /// true cancels the default pop, which leaves navigation to BackTapped.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            this.BackTapped(this, null);
            return true;
        }

        public ICommand GetMissedOrLateReasonAndActionCommand { get; }
        public ICommand GetPatientSignatureReasonCommand { get; }

        /// <summary>
        /// Unlike the other two commands this one has a setter; InitializeTasks hands it to each
        /// task card.
        /// </summary>
        public ICommand GetTaskReasonCommand { get; set; }

        public bool IsLateOrMissedRuleEnforced => this.IsLateRuleEnforced || this.IsMissedRuleEnforced;

        /// <summary>
        /// Reason and action codes must both come from the same kind of rule: a late reason paired
        /// only with a missed action does not count as documented.
        /// </summary>
        public bool IsLateOrMissedVisitDocumented => (this.evvVisit?.LateVisitReasonCode != null && this.evvVisit?.LateVisitActionCode != null) || (this.evvVisit?.MissedVisitReasonCode != null && this.evvVisit?.MissedVisitActionCode != null);

        public bool IsLateRuleEnforced
        {
            get
            {
                // Late applies only when missed does not, so a visit past both thresholds shows as
                // missed. Example: late threshold 15, missed threshold 60, clock-in 30 minutes
                // late gives missed false and late true.
                if (this.differenceFromScheduleStartToActualStartInMinutes > 0 && !this.IsMissedRuleEnforced)
                {
                    // Without both reason and action codes configured the rule could never be
                    // satisfied, so it is treated as not enforced.
                    if (this.validationCriteria?.LateVisitRule?.ReasonCodes?.Count > 0 && this.validationCriteria?.LateVisitRule?.ActionCodes?.Count > 0)
                    {
                        return this.differenceFromScheduleStartToActualStartInMinutes > this.validationCriteria.LateVisitRule.AppliesIfAfterMinutes;
                    }
                }
                return false;
            }
        }

        public bool IsMissedRuleEnforced
        {
            get
            {
                if (this.differenceFromScheduleStartToActualStartInMinutes > 0)
                {
                    if (this.validationCriteria?.MissedVisitRule?.ReasonCodes?.Count > 0 && this.validationCriteria?.MissedVisitRule?.ActionCodes?.Count > 0)
                    {
                        // The comparison is strict: with a threshold of 60, a difference of
                        // exactly 60 is not missed, while 61 is.
                        return this.differenceFromScheduleStartToActualStartInMinutes > this.validationCriteria.MissedVisitRule.AppliesIfAfterMinutes;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Because this is async void, callers can't await it; the button state changes only after
        /// SaveVisit completes.
        /// </summary>
        public async void SetSubmitButtonEnabledState()
        {
            await this.SaveVisit();

            if (this.validationCriteria == null)
            {
                this.SubmitVisitButton.IsEnabled = true;
            }
            else
            {
                // Each rule passes when its card shows no exception, the rule isn't enforced, or a
                // reason code is set. Each line ANDs in the earlier result, so one failure keeps
                // submit disabled. Example: an enforced clock-in distance exception with no
                // distance reason gives false here, and every later line stays false.
                this.SubmitVisitButton.IsEnabled = !this.ClockInCard.DistanceRuleCard.IsException || !this.validationCriteria.ClockInDetails.DistanceRule.IsEnforced || this.evvVisit.ClockInDetails.DistanceExceptionReasonCode != null;
                this.SubmitVisitButton.IsEnabled = this.SubmitVisitButton.IsEnabled && (!this.ClockInCard.TimeRuleCard.IsException || !this.validationCriteria.ClockInDetails.TimeRule.IsEnforced || this.evvVisit.ClockInDetails.TimeExceptionReasonCode != null);
                this.SubmitVisitButton.IsEnabled = this.SubmitVisitButton.IsEnabled && (!this.ClockOutCard.DistanceRuleCard.IsException || !this.validationCriteria.ClockOutDetails.DistanceRule.IsEnforced || this.evvVisit.ClockOutDetails.DistanceExceptionReasonCode != null);
                this.SubmitVisitButton.IsEnabled = this.SubmitVisitButton.IsEnabled && (!this.ClockOutCard.TimeRuleCard.IsException || !this.validationCriteria.ClockOutDetails.TimeRule.IsEnforced || this.evvVisit.ClockOutDetails.TimeExceptionReasonCode != null);
                this.SubmitVisitButton.IsEnabled = this.SubmitVisitButton.IsEnabled && (!this.PatientSignatureCard.IsException || !this.validationCriteria.SignatureRule.IsEnforced || this.evvVisit.SignatureNotObtainedExceptionReasonCode != null);

                // This passes when neither rule is enforced, or when both the reason and the
                // action codes of one kind are recorded.
                this.SubmitVisitButton.IsEnabled = this.SubmitVisitButton.IsEnabled && (!this.IsLateOrMissedRuleEnforced || this.IsLateOrMissedVisitDocumented);

                // Tasks are checked only while submit is still enabled, since one failed rule
                // already decides the result; criteria without a task rule, or a visit without
                // tasks, have none to check.
                if (this.SubmitVisitButton.IsEnabled && (this.validationCriteria.TaskRule?.IsEnforced ?? false) && this.evvVisit.Tasks != null)
                {
                    // Each task needs either WasPerformed or a not-performed reason. The loop
                    // stops at the first task that has neither, since submit cannot become enabled
                    // again.
                    foreach (EvvVisitTask task in this.evvVisit.Tasks)
                    {
                        this.SubmitVisitButton.IsEnabled = this.SubmitVisitButton.IsEnabled && (task.WasPerformed || task.NotPerformedExceptionReasonCode != null);

                        if (this.SubmitVisitButton.IsEnabled == false)
                        {
                            break;
                        }
                    }
                }
            }
        }

        private void AddExtraTaskExceptionReasonCodes(List<ValidationCodedEntry> codes)
        {
            if (codes?.Count > 0)
            {
                // New codes are compared only against the existing list, so two entries with the
                // same Code in one incoming list are both added.
                List<ValidationCodedEntry> newCodes = codes.Where(w => !this.exceptionReasonCodes.Any(a => a.Code.Equals(w.Code)))
                    .ToList();

                if (newCodes.Count > 0)
                {
                    // An empty list is replaced by the new list rather than appended to; later
                    // calls then append to that replacement.
                    if (this.exceptionReasonCodes?.Count == 0)
                    {
                        this.exceptionReasonCodes = newCodes;
                    }
                    else
                    {
                        this.exceptionReasonCodes?.AddRange(newCodes);
                    }
                }
            }
        }

        private async void BackTapped(object sender, EventArgs e)
        {
            // The page is disabled while saving and navigating so repeated taps can't start a
            // second save.
            this.IsEnabled = false;
            await this.SaveVisit();

            // When the page was opened for sync logic, it stays in place after saving. Otherwise
            // it pops to the root and then sends the page-viewed message.
            if (this.isBecauseOfSyncLogic == false)
            {
                await this.Navigation.PopToRootAsync(true);

                MessagingCenter.Send<object, PageViewedEventArgs>(this, "XamarinPageViewed", new PageViewedEventArgs(this.GetType().Name, "Successful", (DateTimeOffset.Now - this.startTime).TotalSeconds, null));
            }

            // The page is re-enabled on both paths; in the sync case this leaves the page usable.
            this.IsEnabled = true;
        }

        /// <summary>
        /// The five tuple items go to DisplayReasonPage in order, with the code list sorted by
        /// DisplayName (a null list stays null). The page stays disabled while the reason page is
        /// open. The action entry that comes back is dropped, so only the reason and the notes are
        /// returned.
        /// </summary>
        private async Task<(CodedEntry, string)> GetExceptionReason((CodedEntry, string, string, List<ValidationCodedEntry>, bool) values)
        {
            this.IsEnabled = false;

            (CodedEntry codedEntry, CodedEntry actionCodedEntry, string notes) value = await VisitTaskExceptionReasonPage.DisplayReasonPage(this.Navigation, values.Item1, values.Item2, values.Item3,
                values.Item4?.OrderBy(o => o.DisplayName).ToList(), values.Item5);

            this.IsEnabled = true;

            return (value.codedEntry, value.notes);
        }

        private void InitializeMissedOrLateCard()
        {
            this.MissedOrLateCard.IsRuleDescriptionVisible = false;

            // Missed is checked first. IsLateRuleEnforced also excludes missed, so at most one
            // title is set.
            if (IsMissedRuleEnforced)
            {
                this.MissedOrLateCard.InstructionDescription = "Please provide a reason and action. ";
                this.MissedOrLateCard.ExceptionDescription = "This appointment was recorded as missed.";

                this.MissedOrLateCard.IsVisible = true;
                this.MissedOrLateCardTitleStackLayout.IsVisible = true;
                this.MissedOrLateCardTitleLabel.Text = "Missed Appointment";
                this.MissedOrLateCard.GetReasonCommand = this.GetMissedOrLateReasonAndActionCommand;
                this.MissedOrLateCard.IsException = true;
            }
            else if (IsLateRuleEnforced)
            {
                this.MissedOrLateCard.InstructionDescription = "Please provide a reason and action. ";
                this.MissedOrLateCard.ExceptionDescription = "This appointment was recorded as late.";

                this.MissedOrLateCard.IsVisible = true;
                this.MissedOrLateCardTitleStackLayout.IsVisible = true;
                this.MissedOrLateCardTitleLabel.Text = "Late Appointment";
                this.MissedOrLateCard.GetReasonCommand = this.GetMissedOrLateReasonAndActionCommand;
                this.MissedOrLateCard.IsException = true;
            }
            else
            {
                this.MissedOrLateCard.IsException = false;

                this.MissedOrLateCard.IsVisible = false;
                this.MissedOrLateCardTitleStackLayout.IsVisible = false;
            }

            // IsReasonDocumented is only refreshed while the card shows an exception; otherwise it
            // keeps its previous value.
            if (this.MissedOrLateCard.IsException)
            {
                this.MissedOrLateCard.IsReasonDocumented = IsLateOrMissedVisitDocumented;
            }
        }

        private void InitializePatientSignatureCard()
        {
            this.PatientSignatureCard.IsRuleDescriptionVisible = false;
            this.PatientSignatureCard.GetReasonCommand = this.GetPatientSignatureReasonCommand;
            // A missing SignatureRule hides the card. validationCriteria itself is dereferenced
            // here, so it must be non-null.
            this.PatientSignatureCard.IsVisible = this.validationCriteria.SignatureRule?.IsEnforced ?? false;

            this.PatientSignatureCardTitleLabel.IsVisible = this.PatientSignatureCard.IsVisible;

            if (this.PatientSignatureCard.IsVisible)
            {
                // A null, empty or whitespace-only signature string counts as not obtained.
                if (string.IsNullOrWhiteSpace(this.evvVisit.ClientSignatureBase64String))
                {
                    this.PatientSignatureCard.ExceptionDescription = "Patient Signature was not obtained.";
                    this.PatientSignatureCard.IsException = true;
                }
                else
                {
                    this.PatientSignatureCard.ExceptionDescription = "Patient Signature was captured.";
                    this.PatientSignatureCard.IsException = false;
                }
            }

            if (this.PatientSignatureCard.IsException)
            {
                this.PatientSignatureCard.IsReasonDocumented = this.evvVisit.SignatureNotObtainedExceptionReasonCode != null;
            }
        }

        private async Task InitializeTaskExceptionReasonCodes()
        {
            // The list is reset first so that running this again does not pile up codes from
            // earlier runs.
            this.exceptionReasonCodes = new List<ValidationCodedEntry>();

            // The sources are merged in order: the criteria's task rule, the appointment, then the
            // locally stored client task list under "ClientTasks" keyed by client ID. On a
            // repeated Code the earlier source's entry wins.
            this.AddExtraTaskExceptionReasonCodes(this.validationCriteria?.TaskRule?.ExceptionReasonCodes);
            this.AddExtraTaskExceptionReasonCodes(this.mobileAppointmentBindable.MobileAppointment?.TaskExceptionReasonCodes);

            IResponse<EvvClientTaskList> clientTaskResponse = await this.localDataService.GetAsync<EvvClientTaskList>(DataSourceType.App, "ClientTasks",
                this.mobileAppointmentBindable.MobileAppointment?.ClientID?.ID);
            // A failed lookup or an empty list leaves only the first two sources merged.
            if (clientTaskResponse.WasSuccessful() && clientTaskResponse.Value?.TaskExceptionReasonCodes?.Count > 0)
            {
                this.AddExtraTaskExceptionReasonCodes(clientTaskResponse.Value?.TaskExceptionReasonCodes);
            }
        }

        private void InitializeTasks()
        {
            // The task section shows only when the visit has tasks and reason codes are available,
            // either from an enforced task rule with codes or from the appointment. Client-task
            // codes play no part in this check.
            TasksStackLayout.IsVisible = (((this.validationCriteria.TaskRule?.IsEnforced ?? false) && this.validationCriteria.TaskRule?.ExceptionReasonCodes?.Count > 0) || this.mobileAppointmentBindable?.MobileAppointment?.TaskExceptionReasonCodes?.Count > 0) && this.evvVisit.Tasks?.Count > 0;
            this.TasksTitleLabel.IsVisible = this.TasksStackLayout.IsVisible;

            if (this.TasksStackLayout.IsVisible)
            {
                if (this.evvVisit.Tasks?.Count > 0)
                {
                    foreach (EvvVisitTask task in this.evvVisit.Tasks)
                    {
                        // Each task gets its own card bound to that task. A performed task is
                        // neither an exception nor undocumented, so its card never blocks submit.
                        this.TasksStackLayout.Children.Add(new ValidationCriteriaRuleCard
                        {
                            BackgroundColor = (Color)Application.Current.Resources["AppBackgroundColor"],
                            BindingContext = task,
                            ExceptionDescription = task.WasPerformed ? "Task was performed." : "Task was not performed.",
                            GetReasonCommand = this.GetTaskReasonCommand,
                            IsException = task.WasPerformed == false,
                            IsReasonDocumented = task.WasPerformed || task.NotPerformedExceptionReasonCode != null,
                            IsRuleDescriptionVisible = true,
                            Padding = new Thickness(0, 0, 0, 3),
                            RuleRecorded = task.TaskCode.DisplayName
                        });
                    }
                }
            }

            // This repeats the signature-card setup from InitializePatientSignatureCard with a
            // longer not-obtained message. Whichever of the two methods runs last decides the text
            // shown.
            this.PatientSignatureCard.IsRuleDescriptionVisible = false;
            this.PatientSignatureCard.GetReasonCommand = this.GetPatientSignatureReasonCommand;
            this.PatientSignatureCard.IsVisible = this.validationCriteria.SignatureRule?.IsEnforced ?? false;

            this.PatientSignatureCardTitleLabel.IsVisible = this.PatientSignatureCard.IsVisible;

            if (this.PatientSignatureCard.IsVisible)
            {
                if (string.IsNullOrWhiteSpace(this.evvVisit.ClientSignatureBase64String))
                {
                    this.PatientSignatureCard.ExceptionDescription = "Patient Signature was not obtained. You must provide a reason.";
                    this.PatientSignatureCard.IsException = true;
                }
                else
                {
                    this.PatientSignatureCard.ExceptionDescription = "Patient Signature was captured.";
                    this.PatientSignatureCard.IsException = false;
                }
            }

            // As in the other initializer, the reason flag is only set while the card shows an
            // exception.
            if (this.PatientSignatureCard.IsException)
            {
                this.PatientSignatureCard.IsReasonDocumented = this.evvVisit.SignatureNotObtainedExceptionReasonCode != null;
            }
        }
    }
}
