/*
 * Shows a visit action's results against two EVV rules, distance and time, and lets the user
 * record an exception reason for each failing rule. Init must run first: it stores the parent
 * page, the reason-prompt delegate, the visit location as coordinates and the rule details, then
 * shows only the enforced rule sub-cards and evaluates each one. Both sub-cards share one
 * GetReasonCommand. OnGetReason tells them apart by the command parameter, awaits the supplied
 * delegate, and writes the chosen reason and comment back into the visit action details. It then
 * asks the parent page to recompute its submit button state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Pages;
using Brirevia.Evv.Rigging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Visuals
{
    /// <summary>
    /// View that shows EVV rule validation criteria.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValidationCriteriaCard
    {
        /// <summary>
        /// Reference to the application settings.
        /// </summary>
        private readonly IAppSettings appSettings;

        /// <summary>
        /// Function that gets the reasons.
        /// </summary>
        private Func<(CodedEntry? selectedReason, string selectedReasonText, string validationType, List<ValidationCodedEntry>? validationCodedEntries, bool hideCommentEntry), Task<(CodedEntry? selectedReason, string selectedReasonText)>>
            getReasons;

        /// <summary>
        /// Reference to the GPS coordinates.
        /// </summary>
        private GpsCoordinates? gpsCoordinates;

        /// <summary>
        /// Reference to the validation criteria.
        /// </summary>
        private EvvValidationCriteriaDetails? validationCriteriaDetails;

        /// <summary>
        /// Reference to the visit action details.
        /// </summary>
        private EvvVisitActionDetails? visitActionDetails;

        /// <summary>
        /// Reference to the parent page.
        /// </summary>
        private VisitValidationPage? visitValidationPage;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ValidationCriteriaCard()
        {
            // Initialize commands
            GetReasonCommand = new Command(OnGetReason);

            // Initialize dependencies
            appSettings = AppInfrastructure.Container.GetInstance<IAppSettings>();

            // GetReasonCommand is assigned before InitializeComponent so the command already
            // exists when the XAML is loaded; the property is get-only and raises no change
            // notification.
            InitializeComponent();
        }

        /// <summary>
        /// Command to get Reason for rule exceptions.
        /// </summary>
        public ICommand GetReasonCommand { get; }

        /// <summary>
        /// Title of the check(variance) type.
        /// </summary>
        public string Title
        {
            // Title has no backing field; it reads and writes the label text directly.
            get => TitleLabel.Text;
            set => TitleLabel.Text = value;
        }

        /// <summary>
        /// Function to get comments.
        /// </summary>
        /// <param name="page"><see cref="VisitValidationPage"/>.</param>
        /// <param name="visitActionDetail"><see cref="EvvVisitActionDetails"/>.</param>
        /// <param name="validationCriteriaDetail"><see cref="EvvValidationCriteriaDetails"/>.</param>
        /// <param name="visitAddress"><see cref="Address"/>.</param>
        /// <param name="getFunc"><![CDATA[<Func<CodedEntry?, string, string>>]]>.</param>
        public void Init(VisitValidationPage page, EvvVisitActionDetails visitActionDetail,
            EvvValidationCriteriaDetails? validationCriteriaDetail, Address? visitAddress, 
            Func<(CodedEntry? selectedReason, string selectedReasonText, string validationType, List<ValidationCodedEntry>? validationCodedEntries, bool hideCommentEntry), Task<(CodedEntry? selectedReason, string selectedReasonText)
            >>
                getFunc)
        {
            visitValidationPage = page;
            getReasons = getFunc;
            // Coordinates are built only when the address has both latitude and longitude;
            // otherwise the field stays null and that null is what the distance calculation later
            // receives.
            gpsCoordinates = visitAddress is not null && visitAddress.Latitude != null && visitAddress.Longitude != null ?
                new GpsCoordinates { Latitude = (double)visitAddress.Latitude, Longitude = (double)visitAddress.Longitude } : null;
            visitActionDetails = visitActionDetail;
            validationCriteriaDetails = validationCriteriaDetail;
            // A rule that is missing or not enforced hides its sub-card, and the whole card hides
            // itself when neither sub-card is shown.
            DistanceRuleCard.IsVisible = validationCriteriaDetails!.DistanceRule?.IsEnforced ?? false;
            TimeRuleCard.IsVisible = validationCriteriaDetails.TimeRule?.IsEnforced ?? false;
            IsVisible = DistanceRuleCard.IsVisible || TimeRuleCard.IsVisible;
            // Each rule is evaluated only for a visible sub-card, so hidden rules never compute
            // distances or parse dates.
            if (DistanceRuleCard.IsVisible)
            {
                ApplyDistanceRule();
            }

            if (TimeRuleCard.IsVisible)
            {
                ApplyTimeRule();
            }
        }

        /// <summary>
        /// Applies the distance rule to the card.
        /// </summary>
        private void ApplyDistanceRule()
        {
            // Starts as an exception; every branch below overwrites it.
            DistanceRuleCard.IsException = true;
            DistanceRuleCard.GetReasonCommand = GetReasonCommand;
            // Distance in feet between where the device recorded the action and the visit address.
            var distance = AppUtils.DistanceBetween(visitActionDetails!.DeviceRecordedGpsCoordinates,
                gpsCoordinates, DistanceType.Feet);
            var deviceRecordedDistance = validationCriteriaDetails?.DistanceRule?.DistanceInFeet;
            DistanceRuleCard.RuleType = $"Distance Rule: ";
            DistanceRuleCard.RuleRecorded = $"Recorded = {AppUtils.GetFormattedDistance(distance)}";
            // compare distance against deviceRecordedDistance
            if (deviceRecordedDistance > 0 && distance >= 0)
            {
                // This branch is reached only when the configured range is non-null and positive
                // and the distance is non-negative; a null range makes the lifted comparison
                // false, so it falls to the undeterminable branch. Equality passes: with a range
                // of 300 ft, 300 is within and 301 is an exception.
                if (distance <= deviceRecordedDistance)
                {
                    DistanceRuleCard.ExceptionDescription =
                        $"The recorded location was within the acceptable range({AppUtils.GetFormattedDistance(deviceRecordedDistance.Value)}) of the visit location.";
                    DistanceRuleCard.IsException = false;
                }
                else
                {
                    DistanceRuleCard.ExceptionDescription =
                        $"The recorded location was not within the acceptable range ({AppUtils.GetFormattedDistance(deviceRecordedDistance.Value)}) of the visit location.";
                    DistanceRuleCard.IsException = true;
                }
            }
            else
            {
                // Covers a missing or non-positive range and a negative distance result.
                DistanceRuleCard.ExceptionDescription = "Unable to determine distance.";
                DistanceRuleCard.IsException = true;
            }

            // IsReasonDocumented is set only for exceptions; it is true when a reason code is
            // already stored, so an earlier choice still shows as documented.
            if (DistanceRuleCard.IsException)
            {
                DistanceRuleCard.IsReasonDocumented = visitActionDetails.DistanceExceptionReasonCode != null;
            }
        }

        /// <summary>
        /// Applies the time rule to the card.
        /// </summary>
        private void ApplyTimeRule()
        {
            // Starts as no exception; the branches below set the final value.
            TimeRuleCard.IsException = false;
            TimeRuleCard.GetReasonCommand = GetReasonCommand;
            var deviceRecordedTimeRange = validationCriteriaDetails?.TimeRule?.RangeInMinutes;
            // start is the device-recorded time and end is the user-documented time, so a negative
            // difference means the documented time is earlier than the device time.
            var start = visitActionDetails!.DeviceRecordedDate.ToDateTimeOffsetFromSdkString();
            var end = visitActionDetails.UserDocumentedDate.ToDateTimeOffsetFromSdkString();
            // The documented time is shown blank when the date string does not convert.
            string documentedDateTimeString = end.HasValue
                ? end.Value.ToString("h:mm tt")
                : string.Empty;
            TimeRuleCard.RuleRecorded = $"Documented = {documentedDateTimeString}";
            TimeRuleCard.RuleType = $"Time Rule: ";
            // Lifted subtraction gives null if either date failed to convert, which leads to the
            // undeterminable branch.
            var diff = end - start;
            if (deviceRecordedTimeRange is not null && diff.HasValue)
            {
                var minutes = diff.Value.TotalMinutes;

                // Absolute values make the sign of the configured bounds irrelevant. Example with
                // FromValue -15 and ToValue 30: documented 20 minutes early gives -20, and 20 > 15
                // is Early. Documented 30 minutes later gives 30, and 30 > 30 is false, so it is
                // within. 31 minutes is Past.
                var isEarly = minutes < 0 && (Math.Abs(minutes) > Math.Abs(deviceRecordedTimeRange.FromValue));
                var isPast = minutes >= 0 && minutes > (Math.Abs(deviceRecordedTimeRange.ToValue));
                if (isEarly || isPast)
                {
                    // Reports the whole-minute difference and the single bound it exceeded.
                    TimeRuleCard.ExceptionDescription =
                        $"The difference({Math.Abs(minutes):N0} minutes) between the device date/time and documented date/ time is outside of the acceptable range({(isEarly ? "Early" : "Past")} : {(isEarly ? Math.Abs(deviceRecordedTimeRange.FromValue) : Math.Abs(deviceRecordedTimeRange.ToValue))}).";
                    TimeRuleCard.IsException = true;
                }
                else
                {
                    TimeRuleCard.ExceptionDescription =
                        $"The difference between the device date/time and documented date/ time is within the acceptable range.";
                    TimeRuleCard.IsException = false;
                }
            }
            else
            {
                // Reached when no range is configured or either date is missing.
                TimeRuleCard.ExceptionDescription = "Unable to determine time difference.";
                TimeRuleCard.IsException = true;
            }

            if (TimeRuleCard.IsException)
            {
                // As with distance, an exception already counts as documented if a time reason
                // code is stored.
                TimeRuleCard.IsReasonDocumented = visitActionDetails.TimeExceptionReasonCode != null;
            }
        }

        /// <summary>
        /// Get Reason and comments for rule exceptions.
        /// </summary>
        /// <param name="ruleCard">The rule card whose command was raised.</param>
        private async void OnGetReason(object ruleCard)
        {
            // The command parameter is compared by reference with each sub-card. Any other value
            // skips both branches but still refreshes the submit state.
            if (ruleCard == DistanceRuleCard)
            {
                // The comment entry is hidden when either the app-wide EVV configuration or this
                // rule disables it.
                var hideCommentEntry = appSettings?.PersistedSettings?.CurrentEvvConfiguration
                                           ?.IsVistExceptionCommentEntryDisabled == true ||
                                       validationCriteriaDetails?.DistanceRule?.IsCommentEntryDisabled == true;

                // Sends the currently stored code and comment, the exception label, the rule's
                // allowed codes and the hide flag. The returned pair replaces both stored values,
                // so a null selectedReason clears the code and marks the card undocumented.
                var reason = await getReasons((visitActionDetails!.DistanceExceptionReasonCode, visitActionDetails.DistanceExceptionReasonComments!, "Distance Exception", validationCriteriaDetails?.DistanceRule?.ExceptionReasonCodes, hideCommentEntry));
                visitActionDetails!.DistanceExceptionReasonCode = reason.selectedReason;
                visitActionDetails.DistanceExceptionReasonComments = reason.selectedReasonText;
                DistanceRuleCard.IsReasonDocumented = reason.selectedReason != null;
            }
            else if (ruleCard == TimeRuleCard)
            {
                // Same hide rule as distance, but uses the time rule's own flag.
                var hideCommentEntry = appSettings?.PersistedSettings?.CurrentEvvConfiguration
                                           ?.IsVistExceptionCommentEntryDisabled == true ||
                                       validationCriteriaDetails?.TimeRule?.IsCommentEntryDisabled == true;

                // Mirrors the distance branch using the time exception fields and the time rule's
                // allowed codes.
                var reason = await getReasons((visitActionDetails!.TimeExceptionReasonCode, visitActionDetails.TimeExceptionReasonComments!, "Time Exception", validationCriteriaDetails?.TimeRule?.ExceptionReasonCodes, hideCommentEntry));
                visitActionDetails!.TimeExceptionReasonCode = reason.selectedReason;
                visitActionDetails.TimeExceptionReasonComments = reason.selectedReasonText;
                TimeRuleCard.IsReasonDocumented = reason.selectedReason != null;
            }

            // Runs after either branch so the parent page re-checks whether submission is allowed
            // now that reasons may have changed.
            visitValidationPage!.SetSubmitButtonEnabledState();
        }
    }
}
