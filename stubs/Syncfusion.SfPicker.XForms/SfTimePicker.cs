// Stand-in for Syncfusion's SfTimePicker (Syncfusion.SfPicker.XForms): picks a time typed in its Format (HH:mm or
// h:mm tt) and raises TimeSelected with it; see SfPickerBase for how it is shown and picked.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Syncfusion.XForms.Pickers
{
    /// <summary>
    /// A time-of-day picker.
    /// </summary>
    public class SfTimePicker : SfPickerBase
    {
        public static readonly BindableProperty TimeProperty = BindableProperty.Create(nameof(Time), typeof(TimeSpan), typeof(SfTimePicker), TimeSpan.Zero,
            propertyChanged: (bindable, oldValue, newValue) => ((SfTimePicker)bindable).ShowValue());
        public static readonly BindableProperty FormatProperty = BindableProperty.Create(nameof(Format), typeof(TimeFormat), typeof(SfTimePicker), TimeFormat.HH_mm,
            propertyChanged: (bindable, oldValue, newValue) => ((SfTimePicker)bindable).ShowValue());
        public static readonly BindableProperty MeridiemHeaderTextProperty = BindableProperty.Create(nameof(MeridiemHeaderText), typeof(string), typeof(SfTimePicker));

        /// <summary>
        /// Creates a picker showing midnight.
        /// </summary>
        public SfTimePicker()
        {
            ShowValue();
        }

        /// <summary>
        /// Raised when the user selects a time; not when Time is set from code or a binding.
        /// </summary>
        public event EventHandler<TimeChangedEventArgs> TimeSelected;

        /// <summary>
        /// The time of day shown.
        /// </summary>
        public TimeSpan Time
        {
            get => (TimeSpan)GetValue(TimeProperty);
            set => SetValue(TimeProperty, value);
        }

        /// <summary>
        /// How the time is written.
        /// </summary>
        public TimeFormat Format
        {
            get => (TimeFormat)GetValue(FormatProperty);
            set => SetValue(FormatProperty, value);
        }

        /// <summary>
        /// The header over the am/pm column.
        /// </summary>
        public string MeridiemHeaderText
        {
            get => (string)GetValue(MeridiemHeaderTextProperty);
            set => SetValue(MeridiemHeaderTextProperty, value);
        }

        /// <inheritdoc />
        protected override string ValueText => DateTime.Today.Add(Time).ToString(FormatText, CultureInfo.InvariantCulture);

        private string FormatText => Format == TimeFormat.HH_mm ? "HH:mm" : "h:mm tt";

        /// <inheritdoc />
        protected override bool TrySelect(string text)
        {
            if (!DateTime.TryParseExact(text, FormatText, CultureInfo.InvariantCulture, DateTimeStyles.None, out var time))
            {
                return false;
            }

            Time = time.TimeOfDay;
            TimeSelected?.Invoke(this, new TimeChangedEventArgs(time.TimeOfDay));
            return true;
        }
    }
}
