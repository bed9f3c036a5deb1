/*
 * Shows a popup with a date picker and a time picker and returns the chosen moment as an awaited
 * response. ShowAsync builds the popup, shows it and awaits a task that the OK or Cancel handler
 * completes. The two picker handlers keep a private DateTimeOffset current by merging each new day
 * or time with the part already held. The bindable Date and Time properties feed the visible
 * pickers.
 */
using System;
using System.Threading.Tasks;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Syncfusion.XForms.Pickers;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DateChangedEventArgs = Syncfusion.XForms.Pickers.DateChangedEventArgs;

namespace Brirevia.Evv.Visuals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NorrovioDateTimePicker : SfPopupLayout
    {
        /// <summary>
        /// Created by GetPromise. Because the button handlers use null checks, a picker built
        /// without ShowAsync just closes.
        /// </summary>
        private TaskCompletionSource<IResponse<DateTimeOffset>> taskCompletionSource;
        /// <summary>
        /// Value that OK returns. It starts as the constructor's offset and is rebuilt by the
        /// picker handlers, separately from the Date and Time properties.
        /// </summary>
        private DateTimeOffset selectedDate;

        #region Properties

        /// <summary>
        /// Header Text Bindable Property
        /// </summary>
        public static readonly BindableProperty HeaderTextProperty =
            BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(NorrovioDateTimePicker), null, BindingMode.TwoWay);

        /// <summary>
        /// Date Property
        /// </summary>
        public static readonly BindableProperty DateProperty =
            BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(NorrovioDateTimePicker), null, BindingMode.TwoWay,
                propertyChanged: OnDatePropertyChanged);

        /// <summary>
        /// Time Of Day Property
        /// </summary>
        public static readonly BindableProperty TimeProperty =
            BindableProperty.Create(nameof(Time), typeof(TimeSpan), typeof(NorrovioDateTimePicker), null, BindingMode.TwoWay);

        /// <summary>
        /// Date value to show paired with Time
        /// </summary>
        public DateTime Date
        {
            get => (DateTime) GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        /// <summary>
        /// Time value to show
        /// </summary>
        public TimeSpan Time
        {
            get => (TimeSpan) GetValue(TimeProperty);
            set => SetValue(TimeProperty, value);
        }

        /// <summary>
        /// Header Text value
        /// </summary>
        public string HeaderText
        {
            get => (string) GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        #endregion

        #region Constructors

        public NorrovioDateTimePicker()
        {
            InitializeComponent();
            // Lets the XAML bind directly to this control's own HeaderText, Date and Time.
            BindingContext = this;
        }

        public NorrovioDateTimePicker(DateTimeOffset date, string headerText = "Select Date/Time"): this()
        {
            HeaderText = headerText;
            selectedDate = date;
            // The pickers show local wall-clock values, so both come from LocalDateTime.
            // selectedDate keeps the original offset until a picker changes it.
            Date = date.LocalDateTime;
            Time = date.LocalDateTime.TimeOfDay;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// OnDatePropertyChanged
        /// </summary>
        /// <param name="bindable"></param>
        private static void OnDatePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is NorrovioDateTimePicker picker)
            {
                // Keeps Time matched to the time of day carried by the new Date. Any value that is
                // not a DateTime falls back to the current local date and time.
                if (newvalue is DateTime dateTime)
                {
                    picker.Date = dateTime;
                    picker.Time = dateTime.TimeOfDay;
                }
                else
                {
                    picker.Date = DateTime.Now.Date;
                    picker.Time = DateTime.Now.TimeOfDay;
                }
            }
        }

        #endregion

        #region Show

        public static async Task<IResponse<DateTimeOffset>> ShowAsync(DateTimeOffset date, string headerText)
        {
            var picker = new NorrovioDateTimePicker(date, headerText);
            // The task is created right after showing, and OK or Cancel completes it to end the
            // await.
            picker.Show(false);

            return await picker.GetPromise();
        }

        private Task<IResponse<DateTimeOffset>> GetPromise()
        {
            taskCompletionSource = new TaskCompletionSource<IResponse<DateTimeOffset>>();

            return taskCompletionSource.Task;
        }
        #endregion

        #region Event Handlers

        private void OkButtonTapped(object sender, EventArgs e)
        {
            // Setting IsOpen to false means only the first tap completes the task, so SetResult is
            // not reached twice.
            if (IsOpen)
            {
                IsOpen = false;
                taskCompletionSource?.SetResult(new Response<DateTimeOffset>(ExecutionStatus.Success, selectedDate));
            }
        }

        private void CancelButtonTapped(object sender, EventArgs e)
        {

            if (IsOpen)
            {
                IsOpen = false;
                // Cancel reports the Date property, converted to a DateTimeOffset, rather than the
                // selection made in the pickers.
                taskCompletionSource?.SetResult(new Response<DateTimeOffset>(ExecutionStatus.Cancelled, Date));
            }
        }
        private void TheDatePicker_OnDateSelected(object sender, DateChangedEventArgs args)
        {
            if (args.NewValue is DateTime date)
            {
                // Keeps the held time of day. With 14:30 held, picking a new day gives that day at
                // 14:30, converted with the local offset.
                selectedDate = date.Add(selectedDate.LocalDateTime.TimeOfDay);
            }
        }

        private void TheTimePicker_OnTimeSelected(object sender, TimeChangedEventArgs args)
        {
            if (args.NewValue is TimeSpan time)
            {
                // Keeps the held local day and replaces its time. Picking 09:15 gives the same day
                // at 09:15.
                selectedDate = selectedDate.LocalDateTime.Date.Add(time);
            }
        }

        #endregion
    }
}
