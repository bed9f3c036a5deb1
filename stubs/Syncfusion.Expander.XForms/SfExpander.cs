// Stand-in for Syncfusion's SfExpander (Syncfusion.Expander.XForms): shows its Header, and its Content below it while
// expanded; both stay in the element tree. A tap on the header expands or collapses it.
using Xamarin.Forms;

namespace Syncfusion.XForms.Expander
{
    /// <summary>
    /// A header over content that can be expanded or collapsed.
    /// </summary>
    public class SfExpander : StackLayout
    {
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(SfExpander), false,
            propertyChanged: (bindable, oldValue, newValue) => ((SfExpander)bindable).contentHolder.IsVisible = (bool)newValue);
        public static readonly BindableProperty DynamicSizeModeProperty = BindableProperty.Create(nameof(DynamicSizeMode), typeof(DynamicSizeMode), typeof(SfExpander), default(DynamicSizeMode));

        private readonly ContentView headerHolder = new ContentView();
        private readonly ContentView contentHolder = new ContentView { IsVisible = false };

        /// <summary>
        /// Creates a collapsed expander.
        /// </summary>
        public SfExpander()
        {
            Spacing = 0;
            var headerTap = new TapGestureRecognizer();
            headerTap.Tapped += (sender, e) => IsExpanded = !IsExpanded;
            headerHolder.GestureRecognizers.Add(headerTap);
            Children.Add(headerHolder);
            Children.Add(contentHolder);
        }

        /// <summary>
        /// The view always shown.
        /// </summary>
        public View Header
        {
            get => headerHolder.Content;
            set => headerHolder.Content = value;
        }

        /// <summary>
        /// The view shown while expanded.
        /// </summary>
        public View Content
        {
            get => contentHolder.Content;
            set => contentHolder.Content = value;
        }

        /// <summary>
        /// Whether the content is shown.
        /// </summary>
        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        /// <summary>
        /// Which sides follow the content's size when it is shown.
        /// </summary>
        public DynamicSizeMode DynamicSizeMode
        {
            get => (DynamicSizeMode)GetValue(DynamicSizeModeProperty);
            set => SetValue(DynamicSizeModeProperty, value);
        }
    }
}
