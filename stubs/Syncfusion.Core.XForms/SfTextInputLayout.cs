// Stand-in for Syncfusion's SfTextInputLayout (Syncfusion.Core.XForms): a hint over an input view, with an
// optional view trailing it.
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    /// <summary>
    /// Lays out <see cref="InputView"/> followed by <see cref="TrailingView"/>.
    /// </summary>
    [ContentProperty(nameof(InputView))]
    public class SfTextInputLayout : ContentView
    {
        public static readonly BindableProperty HintProperty = BindableProperty.Create(nameof(Hint), typeof(string), typeof(SfTextInputLayout));
        public static readonly BindableProperty InputViewProperty = BindableProperty.Create(nameof(InputView), typeof(View), typeof(SfTextInputLayout),
            propertyChanged: (bindable, oldValue, newValue) => ((SfTextInputLayout)bindable).Arrange());
        public static readonly BindableProperty TrailingViewProperty = BindableProperty.Create(nameof(TrailingView), typeof(View), typeof(SfTextInputLayout),
            propertyChanged: (bindable, oldValue, newValue) => ((SfTextInputLayout)bindable).Arrange());

        /// <summary>
        /// The text that tells what to enter.
        /// </summary>
        public string Hint
        {
            get => (string)GetValue(HintProperty);
            set => SetValue(HintProperty, value);
        }

        /// <summary>
        /// The view the user types into.
        /// </summary>
        public View InputView
        {
            get => (View)GetValue(InputViewProperty);
            set => SetValue(InputViewProperty, value);
        }

        /// <summary>
        /// The view shown after the input view.
        /// </summary>
        public View TrailingView
        {
            get => (View)GetValue(TrailingViewProperty);
            set => SetValue(TrailingViewProperty, value);
        }

        private void Arrange()
        {
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            if (InputView != null)
            {
                InputView.HorizontalOptions = LayoutOptions.FillAndExpand;
                row.Children.Add(InputView);
            }

            if (TrailingView != null)
            {
                row.Children.Add(TrailingView);
            }

            Content = row;
        }
    }
}
