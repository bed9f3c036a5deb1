using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Essentials.Xam.Extended.Visuals
{
    /// <summary>
    /// A simple date picker that opens at today's date when nothing is applied
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NorrovioDatePicker : NorrovioControl
    {
        /// <summary>
        /// The date property
        /// </summary>
        public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTimeOffset?), typeof(NorrovioDatePicker), null, BindingMode.TwoWay, null, OnDatePropertyChanged);

        /// <summary>
        /// Initializes a new instance of the <see cref="NorrovioDatePicker"/> class.
        /// </summary>
        public NorrovioDatePicker()
        {
            InitializeComponent();
            // Only the OK button commits a value, so cancelling the dialog leaves Date unchanged.
            TheDatePicker.OkCommand = new Command(OnFiringDatePickerOk);
        }

        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        /// <value>The date.</value>
        public DateTimeOffset? Date
        {
            get => (DateTimeOffset?)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        /// <summary>
        /// Called when [date property changed].
        /// </summary>
        /// <param name="bindable">The bindable.</param>
        /// <param name="oldvalue">The oldvalue.</param>
        /// <param name="newvalue">The newvalue.</param>
        private static void OnDatePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is NorrovioDatePicker control)
            {
                // A null new value takes the else branch and sets Date to default, which for
                // DateTimeOffset? is null.
                if (newvalue is DateTimeOffset value)
                    control.Date = value;
                else
                    control.Date = default;
            }
        }

        /// <summary>
        /// Called when [firing date picker ok].
        /// </summary>
        /// <param name="parameter">The command parameter.</param>
        private void OnFiringDatePickerOk(object parameter)
        {
            // Runs only on OK, and the bound source gets the picked date through the two-way
            // binding.
            Date = TheDatePicker.Date;
        }

        /// <summary>
        /// Called when [date button clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void TheDateButton_Clicked(object sender, EventArgs e)
        {
            // The .Date part drops the time of day and the offset, so 2021-03-05 18:30 +02:00
            // opens the picker on 2021-03-05. With no date set, it opens on today.
            TheDatePicker.Date = Date?.Date ?? DateTime.Today;
            // The date is set first so the dialog opens already showing it.
            TheDatePicker.IsOpen = true;
        }
    }
}
