/*
 * Shows a full-screen popup with a visit's scheduled and actual start and end times and its actual
 * duration, and lets the caller await the user's answer. ShowAsync builds the popup from the raw
 * values, opens it, then awaits a task created by GetPromise. The OK and cancel handlers close the
 * popup and complete that task with an acknowledged or canceled response. The displayed strings
 * are bindable properties on this instance, which is also its own binding context.
 */
using System;
using System.Threading.Tasks;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Visuals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitValidationConfirmation : SfPopupLayout
    {
        #region BindableProperty(s)

        public static readonly BindableProperty ActualDurationProperty =
            BindableProperty.Create("ActualDuration", typeof(string), typeof(VisitValidationConfirmation), null);

        public static readonly BindableProperty ActualEndProperty =
            BindableProperty.Create("ActualEnd", typeof(string), typeof(VisitValidationConfirmation), null);

        public static readonly BindableProperty ActualStartProperty =
            BindableProperty.Create("ActualStart", typeof(string), typeof(VisitValidationConfirmation), null);

        public static readonly BindableProperty ScheduledEndProperty =
            BindableProperty.Create("ScheduledEnd", typeof(string), typeof(VisitValidationConfirmation), null);

        public static readonly BindableProperty ScheduledStartProperty =
            BindableProperty.Create("ScheduledStart", typeof(string), typeof(VisitValidationConfirmation), null);

        #endregion

        #region Property(ies)

        public string ActualDuration
        {
            get => (string) GetValue(ActualDurationProperty);
            set => SetValue(ActualDurationProperty, value);
        }

        public string ActualEnd
        {
            get => (string) GetValue(ActualEndProperty);
            set => SetValue(ActualEndProperty, value);
        }

        public string ActualStart
        {
            get => (string) GetValue(ActualStartProperty);
            set => SetValue(ActualStartProperty, value);
        }

        public string ScheduledEnd
        {
            get => (string) GetValue(ScheduledEndProperty);
            set => SetValue(ScheduledEndProperty, value);
        }

        public string ScheduledStart
        {
            get => (string) GetValue(ScheduledStartProperty);
            set => SetValue(ScheduledStartProperty, value);
        }

        #endregion

        /// <summary>
        /// Created by GetPromise and completed by whichever button handler runs first while the
        /// popup is open.
        /// </summary>
        TaskCompletionSource<IResponse> taskCompletionSource;

        public VisitValidationConfirmation()
        {
            InitializeComponent();

            // The popup content binds to the properties declared on this class, so the control is
            // its own binding context.
            BindingContext = this;
        }

        public VisitValidationConfirmation(DateTimeOffset? scheduledStartDateTime, DateTimeOffset? scheduledEndDateTime,
            DateTimeOffset? actualStartDateTime, DateTimeOffset? actualEndDateTime, TimeSpan actualDuration) : this()
        {
            // A null time leaves the matching property null rather than formatting a value.
            ActualStart = actualStartDateTime?.ToString("M/d/yyyy h:mm tt");
            ActualEnd = actualEndDateTime?.ToString("M/d/yyyy h:mm tt");
            ScheduledStart = scheduledStartDateTime?.ToString("M/d/yyyy h:mm tt");
            ScheduledEnd = scheduledEndDateTime?.ToString("M/d/yyyy h:mm tt");

            // Picks the largest unit reached: 45 seconds gives "45s", 125 seconds gives "2m", and
            // 3 hours 25 minutes gives "3h 25m"; each whole unit is floored, so 119 seconds still
            // shows "1m".
            if (actualDuration.TotalSeconds < 60)
            {
                ActualDuration = $"{Math.Floor(actualDuration.TotalSeconds):F0}s";
            }
            else if (actualDuration.TotalMinutes < 60)
            {
                ActualDuration = $"{Math.Floor(actualDuration.TotalMinutes):F0}m";
            }
            else
            {
                // TotalHours counts any whole days as hours, while Minutes is only the 0 to 59
                // minute component, so 26 hours 5 minutes shows "26h 5m".
                ActualDuration = $"{Math.Floor(actualDuration.TotalHours):F0}h {actualDuration.Minutes}m";
            }
        }

        public static async Task<IResponse> ShowAsync(DateTimeOffset? scheduledStartDateTime,
            DateTimeOffset? scheduledEndDateTime, DateTimeOffset? actualStartDateTime,
            DateTimeOffset? actualEndDateTime, TimeSpan actualDuration)
        {
            VisitValidationConfirmation confirmation = new VisitValidationConfirmation(scheduledStartDateTime,
                scheduledEndDateTime, actualStartDateTime, actualEndDateTime, actualDuration);

            // The popup is opened before the promise exists; the handlers' null-conditional calls
            // skip completion if a tap arrives before GetPromise has run.
            confirmation.Show(false);

            return await confirmation.GetPromise();
        }

        #region Event Handler(s)

        void CancelButtonTapped(object sender, EventArgs e)
        {
            // The IsOpen check lets only the first tap complete the task, since closing the popup
            // makes any later tap skip it.
            if (IsOpen)
            {
                IsOpen = false;

                taskCompletionSource?.SetResult(new Response(ExecutionStatus.Canceled));
            }
        }

        /// <summary>
        /// Each call replaces the stored completion source, so only the most recently returned task
        /// is completed by the buttons.
        /// </summary>
        Task<IResponse> GetPromise()
        {
            taskCompletionSource = new TaskCompletionSource<IResponse>();

            return taskCompletionSource.Task;
        }

        void OkButtonTapped(object sender, EventArgs e)
        {
            if (IsOpen)
            {
                IsOpen = false;

                taskCompletionSource?.SetResult(new Response(ExecutionStatus.AcknowledgedOrOkay));
            }
        }

        #endregion

        #region Internal Library Specific Functions

        /// <summary>
        /// Builds the popup view in code: it stays open, sizes to both dimensions, fills the
        /// screen, and has no header, footer, border or corner radius. Its content comes from a
        /// data template whose loader is this instance's LoadDataTemplate.
        /// </summary>
        private void InitializeComponent()
        {
            var flyoutPopupStyle = new global::Syncfusion.XForms.PopupLayout.PopupStyle();
            var flyoutContentTemplate = new global::Xamarin.Forms.DataTemplate();
            var flyoutPopupView = new global::Syncfusion.XForms.PopupLayout.PopupView();

            SetValue(global::Syncfusion.XForms.PopupLayout.SfPopupLayout.StaysOpenProperty, true);
            flyoutPopupView.SetValue(global::Syncfusion.XForms.PopupLayout.PopupView.AutoSizeModeProperty,
                global::Syncfusion.XForms.PopupLayout.AutoSizeMode.Both);
            flyoutPopupView.SetValue(global::Syncfusion.XForms.PopupLayout.PopupView.IsFullScreenProperty, true);
            flyoutPopupView.SetValue(global::Syncfusion.XForms.PopupLayout.PopupView.ShowFooterProperty, false);
            flyoutPopupView.SetValue(global::Syncfusion.XForms.PopupLayout.PopupView.ShowHeaderProperty, false);
            flyoutPopupStyle.BorderThickness = 0;
            flyoutPopupStyle.CornerRadius = 0;
            flyoutPopupView.SetValue(global::Syncfusion.XForms.PopupLayout.PopupView.PopupStyleProperty,
                flyoutPopupStyle);
            var templateLoader = new ContentTemplateLoader
            {
                parentValues = new object[] { flyoutContentTemplate, flyoutPopupView, this },
                root = this
            };
            ((global::Xamarin.Forms.Internals.IDataTemplate) flyoutContentTemplate).LoadTemplate = templateLoader.root.LoadDataTemplate;
            flyoutPopupView.SetValue(global::Syncfusion.XForms.PopupLayout.PopupView.ContentTemplateProperty,
                flyoutContentTemplate);
            SetValue(global::Syncfusion.XForms.PopupLayout.SfPopupLayout.PopupViewProperty,
                flyoutPopupView);
        }

        /// <summary>
        /// Holds the template, popup view and owning control that InitializeComponent passes on,
        /// with root giving the loader that the content template uses.
        /// </summary>
        sealed class ContentTemplateLoader
        {
            internal object[] parentValues;
            internal VisitValidationConfirmation root;

            public ContentTemplateLoader()
            {
            }
        }
        #endregion
    }
}
