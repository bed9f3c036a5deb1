// Stand-in for Syncfusion's ToggleButton (Syncfusion.Buttons.XForms): a button that holds a checked state and
// raises StateChanged whenever that state changes.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    /// <summary>
    /// A button that is checked or unchecked; a tap flips it.
    /// </summary>
    public class ToggleButton : SfButton
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(ToggleButton), false,
            propertyChanged: (bindable, oldValue, newValue) => ((ToggleButton)bindable).StateChanged?.Invoke(bindable, new StateChangedEventArgs((bool?)newValue)));
        public static readonly BindableProperty IsThreeStateProperty = BindableProperty.Create(nameof(IsThreeState), typeof(bool), typeof(ToggleButton), false);
        public static readonly BindableProperty CheckedColorProperty = BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(ToggleButton), Color.Default);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(ToggleButton));
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(ToggleButton), 14d);

        /// <summary>
        /// Raised whenever <see cref="IsChecked"/> changes, by a tap or from code.
        /// </summary>
        public event EventHandler<StateChangedEventArgs> StateChanged;

        /// <summary>
        /// True when checked, false when not, null when indeterminate.
        /// </summary>
        public bool? IsChecked
        {
            get => (bool?)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        /// <summary>
        /// Whether the indeterminate state may be shown.
        /// </summary>
        public bool IsThreeState
        {
            get => (bool)GetValue(IsThreeStateProperty);
            set => SetValue(IsThreeStateProperty, value);
        }

        /// <summary>
        /// The colour of the checked mark.
        /// </summary>
        public Color CheckedColor
        {
            get => (Color)GetValue(CheckedColorProperty);
            set => SetValue(CheckedColorProperty, value);
        }

        /// <summary>
        /// The caption font.
        /// </summary>
        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        /// <summary>
        /// The caption size.
        /// </summary>
        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        /// <summary>
        /// Taps the button: an enabled, visible one flips its state (raising StateChanged) and then acts as a button.
        /// </summary>
        public override void SendClicked()
        {
            if (IsEnabled && IsVisible)
            {
                IsChecked = IsChecked != true;
                base.SendClicked();
            }
        }
    }
}
