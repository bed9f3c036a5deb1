using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Visuals
{
    /// <summary>
    /// A card that displays a validation criteria rule.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValidationCriteriaRuleCard : ContentView
    {
        public string InstructionDescription { get; set; } = "Please provide a reason. ";

        /// <summary>
        /// Initialize an instance of <see cref="ValidationCriteriaRuleCard"/>.
        /// </summary>
        public ValidationCriteriaRuleCard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The exception description.
        /// </summary>
        public string ExceptionDescription
        {
            // Reads and writes the span directly, so this is not a bindable property and cannot be
            // a binding target.
            get => RuleReasonSpan.Text;
            set => RuleReasonSpan.Text = value;
        }

        /// <summary>
        /// The Get Reason Command.
        /// </summary>
        public ICommand GetReasonCommand { get; set; }

        /// <summary>
        /// This starts false, but the icon stays blank until IsException is assigned at least once.
        /// </summary>
        private bool isException;

        /// <summary>
        /// Determines if the card is an exception or not.
        /// </summary>
        public bool IsException
        {
            get => isException;
            set
            {
                isException = value;

                RuleIconLabel.FontFamily = value ? "Font Awesome 5 Free-Regular-400" : "Font Awesome 5 Free-Solid-900";
                RuleIconLabel.Text = value ? "\uf111" : "\uf058";
                // The resource lookups throw if either key is missing from the application
                // resources, or if its value is not a Color.
                RuleIconLabel.TextColor = value ? (Color)Application.Current.Resources["AppValidationErrorColor"] : (Color)Application.Current.Resources["AppValidationPassedColor"];
                RuleExceptionReasonIconLabel.IsVisible = value;
                // InstructionDescription is copied here only when IsException is set, so assign it
                // first. A later change shows only after IsException is set again.
                RuleInstructionSpan.Text = value ? InstructionDescription : null;
            }
        }

        /// <summary>
        /// Determines if the reason is documented.
        /// </summary>
        public bool IsReasonDocumented
        {
            // This setter and IsException both write the icon, and whichever runs last wins. Set
            // IsReasonDocumented after IsException, or IsException will overwrite the documented
            // state.
            set
            {
                RuleIconLabel.TextColor = value ? (Color)Application.Current.Resources["AppValidationPassedColor"] : (Color)Application.Current.Resources["AppValidationErrorColor"];
                RuleIconLabel.FontFamily = value ? "Font Awesome 5 Free-Solid-900" : "Font Awesome 5 Free-Regular-400";
                RuleIconLabel.Text = value ? "\uf058" : "\uf111";
            }
        }

        /// <summary>
        /// Determines if the rule description is visible.
        /// </summary>
        public bool IsRuleDescriptionVisible
        {
            set => RuleDescriptionLabel.IsVisible = value;
        }

        /// <summary>
        /// The rule recorded.
        /// </summary>
        public string RuleRecorded
        {
            get => RuleRecordedSpan.Text;
            set => RuleRecordedSpan.Text = value;
        }

        /// <summary>
        /// The rule type.
        /// </summary>
        public string RuleType
        {
            get => RuleTypeSpan.Text;
            set => RuleTypeSpan.Text = value;
        }

        private void GridTapped(object sender, EventArgs e)
        {
            // Taps are ignored unless the rule is an exception. The command receives this card as
            // its parameter. A null command is skipped.
            if (IsException)
                GetReasonCommand?.Execute(this);
        }
    }
}
