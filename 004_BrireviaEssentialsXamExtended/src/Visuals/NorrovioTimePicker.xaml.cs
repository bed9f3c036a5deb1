/*
 * A bindable control holds an optional date and time and edits only its time of day through an
 * inner picker. A button click seeds the picker from Time, or from the current time when Time is
 * null, and opens it. The picker's OK command then writes Time's date, or today, plus the chosen
 * time back to Time.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Brirevia.Essentials.Xam.Extended.Visuals
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NorrovioTimePicker : NorrovioControl
    {

        /// <summary>
        /// Two-way by default, so a time chosen in the picker flows back to a bound source.
        /// </summary>
        public static readonly BindableProperty TimeProperty =
            BindableProperty.Create(propertyName: nameof(Time),
            returnType: typeof(DateTimeOffset?), declaringType: typeof(NorrovioTimePicker),
            defaultValue: default(DateTimeOffset?), defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnTimePropertyChanged);

        public NorrovioTimePicker()
        {
            InitializeComponent();
            TheTimePicker.OkCommand = new Command(OnTheTimePickerOk);
        }

        public DateTimeOffset? Time
        {
            get => (DateTimeOffset?)GetValue(TimeProperty);
            set => SetValue(TimeProperty, value);
        }


        private static void OnTimePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is NorrovioTimePicker control)
            { 
                if (newvalue is DateTimeOffset time)
                    control.Time = time;                
                else
                    control.Time = null;
            }
        }


        private void OnTheTimePickerOk(object parameter)
        {            
            // With Time null and 14:30 picked, Time becomes today at 14:30. The sum is a DateTime,
            // so it takes the local offset when converted.
            Time = (Time?.Date ?? DateTime.Today) + TheTimePicker.Time;      
        }
        private void TheTimeButton_Clicked(object sender, EventArgs e)
        {
            TheTimePicker.Time = Time?.TimeOfDay ?? DateTime.Now.TimeOfDay;
            TheTimePicker.IsOpen = true;
        }
    }
}
