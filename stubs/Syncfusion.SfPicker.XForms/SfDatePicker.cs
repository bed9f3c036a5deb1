// Stand-in for Syncfusion's SfDatePicker (Syncfusion.SfPicker.XForms): picks a date typed as MM/dd/yyyy and raises
// DateSelected with it; see SfPickerBase for how it is shown and picked.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Syncfusion.XForms.Pickers
{
    /// <summary>
    /// A date picker.
    /// </summary>
    public class SfDatePicker : SfPickerBase
    {
        public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(SfDatePicker),
            propertyChanged: (bindable, oldValue, newValue) => ((SfDatePicker)bindable).ShowValue(),
            defaultValueCreator: bindable => DateTime.Today);

        private const string DateFormat = "MM/dd/yyyy";

        /// <summary>
        /// Creates a picker showing today.
        /// </summary>
        public SfDatePicker()
        {
            ShowValue();
        }

        /// <summary>
        /// Raised when the user selects a date; not when Date is set from code or a binding.
        /// </summary>
        public event EventHandler<DateChangedEventArgs> DateSelected;

        /// <summary>
        /// The date shown.
        /// </summary>
        public DateTime Date
        {
            get => (DateTime)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        /// <inheritdoc />
        protected override string ValueText => Date.ToString(DateFormat, CultureInfo.InvariantCulture);

        /// <inheritdoc />
        protected override bool TrySelect(string text)
        {
            if (!DateTime.TryParseExact(text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            {
                return false;
            }

            Date = date;
            DateSelected?.Invoke(this, new DateChangedEventArgs(date));
            return true;
        }
    }
}
